/*
 * Keeps an ordered list of VictoryProgressItem entries and a current index. It can copy the list,
 * look entries up by year, campaign, result or tbd, log it at several depths, and turn it into XML
 * and back as a string or a file. The constructors, both Set overloads and AddItem store new items
 * built with VictoryProgressItem's copy constructor, so those paths keep no reference to the
 * caller's item objects. The indexer setter and TheListValue setter store what they are given
 * as-is. ToXML and FromXML use XmlSerializer, and WriteFile and ReadFile wrap them, with ReadFile
 * copying the parsed result into this instance through Set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using static WpfGameLib.IdLibrary;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace ProvisioningLib
{
    [Serializable()]
    public class VictoryProgressList
    {
        public static string CLASS_NAME = typeof(VictoryProgressList).ToString();
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Entries in insertion order; the Find methods return positions in this list.
        /// </summary>
        private List<VictoryProgressItem> mTheList;
        /// <summary>
        /// -1 after Reset; Set stores any value with no range check, so readers must check it
        /// against the count.
        /// </summary>
        private int mCurIdx;

        /// <summary>
        /// XmlSerializer writes and reads back these public read-write properties; unlike Set, the
        /// TheListValue setter keeps the given list reference without copying items.
        /// </summary>
        public List<VictoryProgressItem> TheListValue { get { return mTheList; } set { mTheList = value; } }
        public int CurIdxValue { get { return mCurIdx; } set { mCurIdx = value; } }
        
        [XmlIgnore()]
        public VictoryProgressItem this[int index]
        {
            // Out-of-range indexes give null instead of throwing, e.g. index 3 on a three-item
            // list returns null.
            get
            {
                if (index < 0 || index >= mTheList.Count)
                {
                    return null;
                }
                return mTheList[index];
            }
            // An out-of-range index is silently ignored, so this setter can only replace an entry,
            // never append one.
            set
            {
                if (index < 0 || index >= mTheList.Count)
                {
                    return;
                }
                mTheList[index] = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; the list starts empty with current
        /// index -1.
        /// </summary>
        public VictoryProgressList()
        {
            Reset();
        }
        /// <summary>
        /// A null aTheList throws NullReferenceException in Set's foreach.
        /// </summary>
        public VictoryProgressList(List<VictoryProgressItem> aTheList, int aCurIdx)
        {
            Set(aTheList, aCurIdx);
        }
        /// <summary>
        /// Copy constructor; each item is duplicated through Set, and a null aItem throws.
        /// </summary>
        public VictoryProgressList(VictoryProgressList aItem)
        {
            Set(aItem);
        }

        public void Reset()
        {
            mTheList = new List<VictoryProgressItem>();
            mCurIdx = -1;
        }
        /// <summary>
        /// A fresh list is built, so later adds or removes on the caller's list do not reach this
        /// one.
        /// </summary>
        public void Set(List<VictoryProgressItem> aTheList, int aCurIdx)
        {
            mTheList = new List<VictoryProgressItem>();
            foreach (VictoryProgressItem anItem in aTheList)
            {
                mTheList.Add(new VictoryProgressItem(anItem));
            }
            mCurIdx = aCurIdx;
        }
        /// <summary>
        /// Reads the private fields of aFrom, so a null aFrom throws before mTheList is touched,
        /// leaving this instance as it was.
        /// </summary>
        public void Set(VictoryProgressList aFrom)
        {
            List<VictoryProgressItem> lFromList = aFrom.mTheList;
            mTheList = new List<VictoryProgressItem>();
            foreach (VictoryProgressItem anItem in lFromList)
            {
                mTheList.Add(new VictoryProgressItem(anItem));
            }
            mCurIdx = aFrom.mCurIdx;
        }

        /// <summary>
        /// Stores a copy, so later changes to the caller's item do not show up in the list.
        /// </summary>
        public void AddItem(VictoryProgressItem item)
        {
            VictoryProgressItem anItem = new VictoryProgressItem(item);
            mTheList.Add(anItem);
        }
        public int GetCount()
        {
            return mTheList.Count;
        }
        public VictoryProgressItem GetItem(int idx)
        {
            // Same range rule as the indexer getter.
            if (idx < 0 || idx >= mTheList.Count) { return null; }
            return mTheList[idx];
        }
        /// <summary>
        /// mCurIdx is left unchanged, so removing an entry at or before it makes GetCurrentItem
        /// return a different entry or null.
        /// </summary>
        public bool RemoveAt(int aIdx)
        {
            if (aIdx < 0 || aIdx >= mTheList.Count)
            {
                return false;
            }
            mTheList.RemoveAt(aIdx);
            return true;

        }
        /// <summary>
        /// Returns items as object; foreach over the list uses this method, and changing mTheList
        /// during that loop throws InvalidOperationException from List's enumerator.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (object item in mTheList)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Linear scan returning the index of the first entry with that year, or -1; with duplicate
        /// years only the first counts.
        /// </summary>
        public int FindYear(int aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].YearValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Like FindYear but returns the stored entry itself, so changes to it change the list.
        /// </summary>
        public VictoryProgressItem GetYear(int aValue)
        {
            foreach (VictoryProgressItem anItem in mTheList)
            {
                if (anItem.YearValue == aValue)
                {
                    return anItem;
                }
            }
            return null;
        }
        /// <summary>
        /// String == compares ordinally and case-sensitively, and a null aValue matches entries
        /// whose campaign is null.
        /// </summary>
        public int FindCampaign(string aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].CampaignValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public VictoryProgressItem GetCampaign(string aValue)
        {
            foreach (VictoryProgressItem anItem in mTheList)
            {
                if (anItem.CampaignValue == aValue)
                {
                    return anItem;
                }
            }
            return null;
        }
        /// <summary>
        /// Same first-match rule as FindCampaign, applied to the result text.
        /// </summary>
        public int FindResult(string aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].ResultValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public VictoryProgressItem GetResult(string aValue)
        {
            foreach (VictoryProgressItem anItem in mTheList)
            {
                if (anItem.ResultValue == aValue)
                {
                    return anItem;
                }
            }
            return null;
        }
        /// <summary>
        /// Index of the first entry with that tbd value, or -1.
        /// </summary>
        public int FindTbd(int aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].TbdValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public VictoryProgressItem GetTbd(int aValue)
        {
            foreach (VictoryProgressItem anItem in mTheList)
            {
                if (anItem.TbdValue == aValue)
                {
                    return anItem;
                }
            }
            return null;
        }


        /// <summary>
        /// Needed because mCurIdx may be -1 or stale; in Tester, list1 has index 2 but one item, so
        /// this would return null.
        /// </summary>
        public VictoryProgressItem GetCurrentItem()
        {
            if (mCurIdx < 0 || mCurIdx >= mTheList.Count)
            {
                return null;
            }
            return mTheList[mCurIdx];
        }

        /// <summary>
        /// Null-safe wrapper that returns the text "null" for a missing list.
        /// </summary>
        public static string ToStringP(VictoryProgressList aValue)
        {
            if (aValue == null) { return "null"; }
            return aValue.ToString();
        }
        /// <summary>
        /// Shows only the count, not the entries, e.g. "mTheList= (Cnt=1), mCurIdx=2".
        /// </summary>
        public override string ToString()
        {
            return "mTheList= " + ((mTheList == null) ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")") +
                   ", mCurIdx=" + mCurIdx.ToString();
        }

        /// <summary>
        /// Builds the text first, then logs it at the same level that was used to decide whether to
        /// build it.
        /// </summary>
        public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string tmp = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, tmp);
        }
        /// <summary>
        /// Returns "" when aLevel is not enabled for this class's logger, which skips all string
        /// building.
        /// </summary>
        public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            if (!WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            // LOW gives a single header line with no entries.
            if (aDepth == LogDocDepth.LOW)
            {
                sb.Append(aIndent + aHeader + " VictoryProgressList. CurIdx=" + mCurIdx.ToString() + ", item count="
                          + mTheList.Count.ToString() + ":");
                return sb.ToString();
            }
            // Deeper output begins with a line break, then the header, then one block per entry
            // indented four more spaces and labelled "[i]:".
            sb.AppendLine();
            sb.AppendLine(aIndent + aHeader + " VictoryProgressList. CurIdx=" + mCurIdx.ToString() + ", item count="
                      + mTheList.Count.ToString() + " (" + aDepth.ToString() + "):");
            for (int i = 0; i < mTheList.Count; i++)
            {
                string tmpResult;
                // Entries are written one depth lower (TOP stays TOP, HIGH gives MED, MED gives
                // LOW); any other depth writes "unknown" for every entry.
                switch (aDepth)
                {
                    case LogDocDepth.TOP:
                        tmpResult = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
                        break;
                    case LogDocDepth.HIGH:
                        tmpResult = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.MED);
                        break;
                    case LogDocDepth.MED:
                        tmpResult = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.LOW);
                        break;
                    default:
                        tmpResult = "unknown";
                        break;
                }
                sb.AppendLine(tmpResult);
            }
            // The closing line lets nested output show where this list ends.
            sb.Append(aIndent + "    End of VictoryProgressList");
            return sb.ToString();
        }

        /// <summary>
        /// Serializes TheListValue and CurIdxValue through a Utf8StringWriter; any failure is
        /// logged and rethrown wrapped in an Exception whose message is "ToXML".
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(VictoryProgressList));
                using (StringWriter stringWriter = new Utf8StringWriter())
                {
                    serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new System.Exception("ToXML", ex);
            }
        }
        /// <summary>
        /// Does not read or change this instance; it returns a new list, or null when xml is null
        /// or empty. Parse errors are logged and rethrown wrapped with message "FromXML".
        /// </summary>
        public VictoryProgressList FromXML(String xml)
        {
            VictoryProgressList tmpVictoryProgressList = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(VictoryProgressList));
                    tmpVictoryProgressList
                        = (VictoryProgressList)serializer.Deserialize(
                        new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new System.Exception("FromXML", ex);
                }
            }
            return tmpVictoryProgressList;
        }
        /// <summary>
        /// StreamWriter overwrites an existing file; any failure, including ToXML's rethrown
        /// exception, is logged at Info and turned into false.
        /// </summary>
        public bool WriteFile(String fileName)
        {
            try
            {
                using StreamWriter sw = new StreamWriter(fileName);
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
        /// <summary>
        /// On failure this instance keeps its old contents. FromXML exceptions propagate before Set
        /// runs, and an empty file makes FromXML return null, so Set throws before changing
        /// anything and false is returned.
        /// </summary>
        public bool ReadFile(String fileName)
        {
            try
            {
                using StreamReader sr = new StreamReader(fileName);
                string tmpXml = sr.ReadToEnd();
                sr.Close();

                VictoryProgressList tmpList = FromXML(tmpXml);
                // Set copies every parsed entry into this instance instead of keeping the
                // deserialized object.
                this.Set(tmpList);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Self-test in three stages, each returning false at the first failure. It builds list1
        /// with one item, copies it into list2 and adds two more, giving three. It then checks
        /// finding and removing by year, and writes list2 to a file in the working directory before
        /// reading it into list1.
        /// </summary>
        static public bool Tester()
        {
            string tmpTestFilename = "testVictoryProgress.xml";
            VictoryProgressItem tmpItem;
            VictoryProgressList tmpList1, tmpList2;
            int idx;

            try
            {
                logger.Info("");
                // Index 2 is stored even though the list is empty, which the range checks allow.
                tmpList1 = new VictoryProgressList(new List<VictoryProgressItem>(), 2);

                tmpItem = VictoryProgressItem.BuildSample(1);
                tmpList1.AddItem(tmpItem);

                logger.Info("Tester:2: 1 item list string=[" + tmpList1.ToString() + "]");
                tmpList2 = new VictoryProgressList(tmpList1);

                VictoryProgressItem tmpItem2 = VictoryProgressItem.BuildSample(2);
                tmpList2.AddItem(tmpItem2);

                VictoryProgressItem tmpItem3 = VictoryProgressItem.BuildSample(3);
                tmpList2.AddItem(tmpItem3);
                tmpList2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.TOP);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            try
            {
                tmpList2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.TOP);

                // Passes only if no sample item has year -1.
                idx = tmpList2.FindYear(-1);
                if (idx >= 0)
                {
                    logger.Info("Tester: FindYear(-1) succeeded, returning false");
                    return false;
                }
                // With duplicate years FindYear returns the first match, so this finds index 0.
                idx = tmpList2.FindYear(tmpList2[0].YearValue);
                if (idx < 0)
                {
                    logger.Info("Tester:5: FindYear(list2[0].YearValue) failed, returning false");
                    return false;
                }
                if (!tmpList2.RemoveAt(idx))
                {
                    logger.Info("Tester:6: list2.RemoveAt(" + idx.ToString() + ") failed, returning false");
                    return false;
                }
                tmpList2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.LOW);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            try
            {
                // list1 had one item; after ReadFile succeeds it holds copies of list2's two
                // remaining items.
                if (!tmpList2.WriteFile(tmpTestFilename))
                {
                    logger.Info("Tester:7: list2 WriteFile(" + tmpTestFilename + ") failed, returning false");
                    return false;
                }
                if (!tmpList1.ReadFile(tmpTestFilename))
                {
                    logger.Info("Tester:8: ReadFile(" + tmpTestFilename + ") failed, returning false");
                    return false;
                }
                tmpList1.Logit(LogLevel.Info, "", "Tester:9: Read " + tmpTestFilename + ":", LogDocDepth.TOP);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds three items from the same sample number for 1, 2 or 3, and from -1 for any other
        /// value; the current index is 1.
        /// </summary>
        static public VictoryProgressList BuildSample(int aValue)
        {
            VictoryProgressItem tmpItem;
            VictoryProgressList tmp = new VictoryProgressList(new List<VictoryProgressItem>(), 1);
            if (aValue == 1 || aValue == 2 || aValue == 3)
            {
                tmpItem = VictoryProgressItem.BuildSample(aValue);
                tmp.AddItem(tmpItem);

                tmpItem = VictoryProgressItem.BuildSample(aValue);
                tmp.AddItem(tmpItem);

                tmpItem = VictoryProgressItem.BuildSample(aValue);
                tmp.AddItem(tmpItem);
            }
            else
            {
                tmpItem = VictoryProgressItem.BuildSample(-1);
                tmp.AddItem(tmpItem);

                tmpItem = VictoryProgressItem.BuildSample(-1);
                tmp.AddItem(tmpItem);

                tmpItem = VictoryProgressItem.BuildSample(-1);
                tmp.AddItem(tmpItem);
            }
            return tmp;
        }
        /// <summary>
        /// Stops at the first item whose UpdateSample returns false, leaving earlier items already
        /// updated.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");

            foreach (VictoryProgressItem anItem in mTheList)
            {
                if (!anItem.UpdateSample())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// List.Find returns the first entry with that year or null; a match has its result changed
        /// in place. Otherwise a new entry is appended, built from aYear, the text "???", aResult
        /// and 0.
        /// </summary>
        public void UpdateYearStatus(int aYear, string aResult)
        {
            VictoryProgressItem tmp = mTheList.Find(x => x.YearValue == aYear);
            if (tmp != null)
            {
                tmp.ResultValue = aResult;
            }
            else
            {
                mTheList.Add(new VictoryProgressItem(aYear, "???", aResult, 0));
            }
        }
    }
}
