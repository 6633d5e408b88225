/*
 * Keeps an ordered list of EventItem objects and a current index, with lookups, logging, XML
 * persistence and a per-turn pass that fires events when they are due. CheckEvents takes a year
 * and season and walks the list. Each item that is not yet completed and matches both goes through
 * ProcessGameEvent, and the item is marked completed when that returns true, so an event keeps
 * firing on matching calls until it succeeds once. The copy constructor and Set copy the list but
 * share the item objects, while AddItem stores a new EventItem built from its argument. WriteFile
 * and ReadFile wrap ToXML and FromXML with file I/O and report any failure as false instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using NLog;

using CommonLib;
using WpfGameLib;

using static CommonLib.LogExceptionError;
using static WpfGameLib.IdLibrary;
using static WpfGameLib.ImageLibrary;

namespace ProvisioningLib
{
    /// <summary>
    /// XmlSerializer writes the public read/write properties TheListValue and CurIdxValue, and it
    /// builds instances through the parameterless constructor, so that constructor has to stay.
    /// </summary>
    [Serializable]
    public class EventList
    {
        /// <summary>
        /// Static, so it is not written to the XML.
        /// </summary>
        public static string CLASS_NAME = typeof(EventList).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Order matters: every Find and Get method returns the first match, and mCurIdx points
        /// into this list.
        /// </summary>
        private List<EventItem> mTheList;
        /// <summary>
        /// Set to -1 by Reset. It is never range-checked when assigned, and GetCurrentItem returns
        /// null whenever it falls outside the list.
        /// </summary>
        private int mCurIdx;


        /// <summary>
        /// Returns the live list, not a copy, so callers that change it change this object. The
        /// setter stores the given reference as is, unlike Set, which copies.
        /// </summary>
        public List<EventItem> TheListValue
        {
            get
            {
                return mTheList;
            }
            set
            {
                mTheList = value;
            }
        }

        /// <summary>
        /// No range check: a value outside 0..Count-1 is stored anyway and only shows up as null
        /// from GetCurrentItem.
        /// </summary>
        public int CurIdxValue
        {
            get
            {
                return mCurIdx;
            }
            set
            {
                mCurIdx = value;
            }
        }


        /// <summary>
        /// Out-of-range reads return null instead of throwing, and out-of-range writes are silently
        /// dropped, so list[5] = x on a 3-item list changes nothing. XmlIgnore keeps the indexer
        /// out of the XML.
        /// </summary>
        [XmlIgnore]
        public EventItem this[int index]
        {
            get
            {
                if (index < 0 || index >= mTheList.Count)
                {
                    return null;
                }
                return mTheList[index];
            }
            set
            {
                if ((index >= 0) && (index < mTheList.Count))
                {
                    mTheList[index] = value;
                }
            }
        }


        // Constructors

        public EventList()
        {
            // Leaves an empty list and CurIdx -1, the state XmlSerializer starts from before it
            // fills in the properties.
            Reset();
        }

        public EventList(List<EventItem> aTheList, int aCurIdx)
        {
            Set(aTheList, aCurIdx);
        }

        public EventList(EventList aItem)
        {
            Set(aItem);
        }


        // Public Functions

        public void Reset()
        {
            mTheList = new List<EventItem>();

            mCurIdx = -1;
        }

        public void Set(List<EventItem> aTheList, int aCurIdx)
        {
            // Copies the list container but not the items. Both lists refer to the same EventItem
            // objects, so editing an item through either list shows in both, while adding or
            // removing affects only this one. A null aTheList throws here.
            mTheList = new List<EventItem>(aTheList);

            mCurIdx = aCurIdx;
        }

        public void Set(EventList aFrom)
        {
            // Same shallow copy as above. Because it reads aFrom.mTheList directly, a null aFrom
            // throws NullReferenceException, which ReadFile catches when FromXML returns null.
            mTheList = new List<EventItem>(aFrom.mTheList);

            mCurIdx = aFrom.mCurIdx;
        }

        public void AddItem(EventItem item)
        {
            // Appends a new EventItem constructed from item rather than item itself, so the stored
            // element is a different object from the one passed in.
            var newItem = new EventItem(item);
            mTheList.Add(newItem);
        }

        public int GetCount()
        {
            return mTheList.Count;
        }

        public EventItem GetItem(int idx)
        {
            if (idx < 0 || idx >= mTheList.Count)
                return null;
            return mTheList[idx];
        }

        /// <summary>
        /// Returns false for an out-of-range index instead of throwing. On success, later items
        /// shift down by one, so indices from earlier Find calls that lie past aIdx become stale.
        /// </summary>
        public bool RemoveAt(int aIdx)
        {
            if ((aIdx < 0) || (aIdx >= mTheList.Count))
            {
                return false;
            }

            mTheList.RemoveAt(aIdx);
            return true;
        }

        /// <summary>
        /// An iterator returning a plain IEnumerator; this lets foreach run over an EventList
        /// through the GetEnumerator pattern. Elements come out as object, so the loop variable's
        /// type casts each one. Adding or removing items during such a loop makes the List
        /// enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (var item in mTheList)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Linear scan that returns the index of the first item with this type, or -1. The other
        /// Find methods below follow the same pattern for their own field, and each Get twin
        /// returns the item itself or null.
        /// </summary>
        public int FindEType(EventItem.EType aValue)
        {
            for (int i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].ETypeValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public EventItem GetEType(EventItem.EType aValue)
        {
            foreach (var item in mTheList)
            {
                if (item.ETypeValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        public int FindESide(Utility.Side aValue)
        {
            for (int i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].ESideValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public EventItem GetESide(Utility.Side aValue)
        {
            foreach (var item in mTheList)
            {
                if (item.ESideValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        public int FindCompleted(bool aValue)
        {
            for (int i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].CompletedValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public EventItem GetCompleted(bool aValue)
        {
            foreach (var item in mTheList)
            {
                if (item.CompletedValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        public int FindYear(int aValue)
        {
            for (int i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].YearValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public EventItem GetYear(int aValue)
        {
            foreach (var item in mTheList)
            {
                if (item.YearValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// String match uses ==, which compares ordinally and case-sensitively; a null aValue
        /// matches items whose StringArg1Value is null.
        /// </summary>
        public int FindStringArg1(string aValue)
        {
            for (int i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].StringArg1Value == aValue)
                {
                    return i;
                }
            }
            return -1;
        }

        public EventItem GetStringArg1(string aValue)
        {
            foreach (var item in mTheList)
            {
                if (item.StringArg1Value == aValue)
                {
                    return item;
                }
            }
            return null;
        }

        public int FindText(string aValue)
        {
            for (int i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].TextValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }

        public EventItem GetText(string aValue)
        {
            foreach (var item in mTheList)
            {
                if (item.TextValue == aValue)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null while mCurIdx is the -1 from Reset, or once it has run past the end, for
        /// example after RemoveAt shortened the list.
        /// </summary>
        public EventItem GetCurrentItem()
        {
            if ((mCurIdx < 0) || (mCurIdx >= mTheList.Count))
            {
                return null;
            }
            return mTheList[mCurIdx];
        }


        // Data Access

        public static string ToStringP(EventList aValue)
        {
            // Null-tolerant wrapper, so a possibly null list can be logged.
            if (aValue == null) return ("null");
            return aValue.ToString();
        }

        /// <summary>
        /// Reports only the item count, not the items; LogitDetailToString gives the contents.
        /// </summary>
        public override string ToString()
        {
            return (
                "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")")

                + ", mCurIdx=" + mCurIdx.ToString()
            );
        }

        public void Logit(LogLevel aLevel,
                          string aIndent, string aHeader,
                          LogDocDepth aDepth)
        {
            string detail = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);

            logger.Log(aLevel, detail);
        }

        public string LogitDetailToString(LogLevel aLevel,
                                          string aIndent, string aHeader,
                                          LogDocDepth aDepth)
        {
            // Only process if the logger it turned on
            if (!WithinLoggerLevel(logger, aLevel))
            {
                // Returning early skips walking every child when the text would be discarded
                // anyway.
                return ("");
            }

            StringBuilder sb = new StringBuilder();

            // ONELINE writes only the header with CurIdx and count. Any other depth adds one line
            // per item, indented four more spaces and labelled "[i]:", and passes the same depth
            // unchanged to each EventItem.
            if (aDepth == LogDocDepth.ONELINE)
            {
                sb.Append(aIndent + aHeader
                          + " EventList. CurIdx=" + mCurIdx.ToString()
                          + ", item count=" + mTheList.Count.ToString() + ":");
            }
            else
            {
                // Starts with a line break so the header begins on a fresh line.
                sb.AppendLine();
                sb.AppendLine(aIndent + aHeader
                              + " EventList. CurIdx=" + mCurIdx.ToString()
                              + ", item count=" + mTheList.Count.ToString()
                              + " (" + aDepth.ToString() + "):");

                for (int i = 0; i < mTheList.Count; i++)
                {
                    sb.AppendLine((mTheList[i]
                                   .LogitDetailToString(aLevel,
                                                        aIndent + "    ",
                                                        ("[" + i.ToString() + "]:"),
                                                        aDepth)));
                }

                sb.Append(aIndent + "    End of EventList");
            }

            return sb.ToString();
        }

        public string ToXML()
        {
            try
            {
                // Writes the item list and CurIdx into the XML. Any failure is logged and rethrown
                // wrapped in an Exception whose message is "ToXML".
                var xs = new XmlSerializer(typeof(EventList));
                using (var sww = new Utf8StringWriter())
                {
                    xs.Serialize(sww, this);
                    return sww.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }

        public EventList FromXML(string xml)
        {
            // Null or empty input yields null without throwing, while malformed XML throws a
            // wrapped Exception. The result is a new object and this instance is left unchanged,
            // so callers must use the return value.
            EventList retv = null;
            if ((xml != null) && (xml.Length > 0))
            {
                try
                {
                    var xs = new XmlSerializer(typeof(EventList));
                    retv = (EventList)xs.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }

            return retv;
        }

        public bool WriteFile(string fileName)
        {
            try
            {
                // Any I/O or serialization error is logged at Info and turned into false.
                using var sw = new StreamWriter(fileName);
                sw.Write(ToXML());
                sw.Close();
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        public bool ReadFile(string fileName)
        {
            try
            {
                // Reads the whole file, then replaces this list and CurIdx with the deserialized
                // ones. If the file is missing or malformed, or empty (FromXML returns null and
                // Set then throws), the catch returns false. This object stays as it was, because
                // Set runs last.
                using var sr = new StreamReader(fileName);
                string xml = sr.ReadToEnd();
                sr.Close();

                var instance = FromXML(xml);
                Set(instance);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        public static bool Tester()
        {
            // Relative path, so the test file lands in the process's current directory.
            string fn = "testEvent.xml";

            EventItem  fi1;
            EventList  list1, list2;

            try
            {
                logger.Info("");
                // Trace: list1 starts with CurIdx 2 and one item. list2 copies it, sharing that
                // item, and adds two more, giving three items.
                list1 = new EventList(new List<EventItem>(), 2);
                fi1   = EventItem.BuildSample(1);
                 
                list1.AddItem(fi1);
                logger.Info("Tester:2: 1 item list string=[" + list1.ToString() + "]");

                list2 = new EventList(list1);
                EventItem fi2 = EventItem.BuildSample(2);
                list2.AddItem(fi2);
                EventItem fi3 = EventItem.BuildSample(3);
                list2.AddItem(fi3);

                list2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.ALLCHILDREN);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            try
            {
                list2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.ALLCHILDREN);

                // Passes only while no item has type UNKNOWN.
                int index = list2.FindEType(EventItem.EType.UNKNOWN);
                if (index >= 0)
                {
                    logger.Info("Tester: FindEType(-1) succeeded, returning false");
                    return false;
                }
                
                // Looks up item 0's own type. Because the scan returns the first match, index is
                // 0, and the removal leaves two items.
                index = list2.FindEType(list2[0].ETypeValue);
                if (index < 0)
                {
                    logger.Info("Tester:5: FindEType(list2[0].ETypeValue) failed, returning false");
                    return false;
                }
                
                if (!list2.RemoveAt(index))
                {
                    logger.Info("Tester:6: list2.RemoveAt(" + index.ToString() + ") failed, returning false");
                    return false;
                }

                list2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.ONELINE);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            try
            {
                // Writes list2 and reads it back into list1, so list1's single item is replaced by
                // list2's two. CurIdx stays 2, since list2 copied it from list1.
                if (!list2.WriteFile(fn))
                {
                    logger.Info("Tester:7: list2 WriteFile(" + fn + ") failed, returning false");
                    return false;
                }

                if (!list1.ReadFile(fn))
                {
                    logger.Info("Tester:8: ReadFile(" + fn + ") failed, returning false");
                    return false;
                }

                list1.Logit(LogLevel.Info, "", "Tester:9: Read " + fn + ":", LogDocDepth.ALLCHILDREN);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }

            return true;
        }

        public static EventList BuildSample(int aValue)
        {
            EventItem item;

            // Builds three items from the same sample number, with CurIdx 1. Any value other than
            // 1, 2 or 3 uses sample -1 for all three.
            var retv = new EventList(new List<EventItem>(), 1);

            if ((aValue == 1) || (aValue == 2) || (aValue == 3))
            {
                item = EventItem.BuildSample(aValue);
                retv.AddItem(item);
                item = EventItem.BuildSample(aValue);
                retv.AddItem(item);
                item = EventItem.BuildSample(aValue);
                retv.AddItem(item);
            }
            else
            {
                item = EventItem.BuildSample(-1);
                retv.AddItem(item);
                item = EventItem.BuildSample(-1);
                retv.AddItem(item);
                item = EventItem.BuildSample(-1);
                retv.AddItem(item);
            }
            return retv;
        }

        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");
            // Stops at the first item whose update fails and returns false; the items before it
            // are already updated.
            foreach (EventItem item in mTheList)
            {
                if (!item.UpdateSample()) return false;
            }
            return true;
        }


        public void CheckEvents(RectCanvas aCanvas,
                                List<ResultLine> aMessages,
                                Action aUpdateSupplyUc,
                                int aYear, int aSeason)
        {
            // Count is read once, so only items present when the loop starts are visited.
            int cnt = mTheList.Count;
            for (int i = 0; i < cnt; ++i)
            {
                var item = mTheList[i];

                // process this item if it is not completed
                if (!item.CompletedValue)
                {
                    // but only if it is for this year/season
                    if ((aYear == item.YearValue) && (aSeason == item.SeasonValue))
                    {
                        // and it was successfully processed
                        if (ProcessGameEvent(item, aCanvas,
                                             aMessages, aYear, aSeason,
                                             aUpdateSupplyUc))
                        {
                            // Only a successful run sets CompletedValue. An item that returns
                            // false stays pending and is tried again on any later call whose year
                            // and season equal its own; items for other seasons are never touched.
                            item.CompletedValue = true;
                        }
                    }
                }
            }
        }

        private bool ProcessGameEvent(EventItem ei,
                                      RectCanvas aCanvas,
                                      List<ResultLine> aSummaryMsgs,
                                      int aCurYear, int aCurSeason,
                                      Action aUpdateSupplyUc)
        {
            var redBrush = Brushes.Red;

            // UPDATE_TECH and ADD_FACTORY hand off to the item itself, and its result decides
            // whether the item is completed.
            switch ( ei.ETypeValue )
            {
                case EventItem.EType.UPDATE_TECH:
                case EventItem.EType.ADD_FACTORY:
                    return ei.ProcessGameEvent(aCanvas, aSummaryMsgs,
                                               aUpdateSupplyUc);
            }

            // Error, unrecognized GEC value

            aSummaryMsgs.Add(new ResultLine(ei.ETypeValue.ToString() + " - unknown",
                                            redBrush));

            // Any other type gets a red summary line and an error log, then returns true.
            // CheckEvents therefore marks it completed, and it is reported only once.
            logger.Error("ProcessGameEvent: Type " + ei.ETypeValue.ToString()
                         + " unrecognized");

            return true;
        }
    }
}
