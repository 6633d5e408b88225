/*
 * Keeps an ordered list of CommodityItem entries plus a current index, and offers lookup by name,
 * category, amount or max, logging at several depths, and XML round trips to strings and files.
 * Set, AddItem and the copy constructor build a new CommodityItem from each incoming item, while
 * getters, the indexer and enumeration hand back the stored objects themselves. ReadFile goes
 * through FromXML and then Set, so reading replaces both the list and the current index. Game
 * helpers add random support items, find a level shared by all non-support items and pick the
 * lowest-level item to gain experience, all working directly on the list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;

using NLog;

using WpfGameLib;

using CommonLib;

using LogDocDepth = WpfGameLib.IdLibrary.LogDocDepth;
using Utf8StringWriter = WpfGameLib.IdLibrary.Utf8StringWriter;

namespace ProvisioningLib
{
    /// <summary>
    /// ToXML and FromXML serialize this class with XmlSerializer, which writes the public
    /// read/write properties TheListValue and CurIdxValue; the indexer is kept out below.
    /// </summary>
    [Serializable]
    public class CommodityList
    {
        public static string CLASS_NAME = typeof(CommodityList).ToString();

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Not null after any constructor, since Reset and both Set overloads assign a new list;
        /// most members read it without a null check.
        /// </summary>
        private List<CommodityItem> mTheList;
        /// <summary>
        /// After Reset, -1 means no current item; Set stores any value without checking it against
        /// the list, and GetCurrentItem returns null when it is out of range.
        /// </summary>
        private int mCurIdx;

        /// <summary>
        /// Exposes the live list itself, which XmlSerializer needs in order to fill it; callers
        /// that change the returned list change this object.
        /// </summary>
        public List<CommodityItem> TheListValue
        {
            get { return mTheList; }
            set { mTheList = value; }
        }
        public int CurIdxValue
        {
            get { return mCurIdx; }
            set { mCurIdx = value; }
        }

        /// <summary>
        /// Out-of-range reads return null and out-of-range writes are dropped without error, so
        /// list[3] on a three-item list gives null. XmlIgnore keeps the indexer out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public CommodityItem this[int index]
        {
            get
            {
                if (index < 0 || index >= mTheList.Count) return null;
                return mTheList[index];
            }
            set
            {
                if (index < 0 || index >= mTheList.Count) return;
                mTheList[index] = value;
            }
        }

        public CommodityList()
        {
            Reset();
        }
        /// <summary>
        /// Builds its list from new CommodityItem objects made from the entries of aTheList;
        /// aCurIdx is kept exactly as given.
        /// </summary>
        public CommodityList(List<CommodityItem> aTheList, int aCurIdx)
        {
            Set(aTheList, aCurIdx);
        }
        public CommodityList(CommodityList aItem)
        {
            Set(aItem);
        }
        /// <summary>
        /// Empties the list and clears the current item; the default constructor relies on this so
        /// the list is never null.
        /// </summary>
        public void Reset()
        {
            mTheList = new List<CommodityItem>();
            mCurIdx = -1;
        }

        /// <summary>
        /// aTheList must not be null: the foreach would throw after mTheList has already been
        /// replaced by an empty list.
        /// </summary>
        public void Set(List<CommodityItem> aTheList, int aCurIdx)
        {
            mTheList = new List<CommodityItem>();
            foreach (CommodityItem item in aTheList) mTheList.Add(new CommodityItem(item));
            mCurIdx = aCurIdx;
        }
        /// <summary>
        /// Reads the source's private fields directly, so aFrom must not be null; this is why
        /// ReadFile fails when FromXML returns null.
        /// </summary>
        public void Set(CommodityList aFrom)
        {
            List<CommodityItem> lFromList = aFrom.mTheList;
            mTheList = new List<CommodityItem>();
            foreach (CommodityItem item in lFromList) mTheList.Add(new CommodityItem(item));
            mCurIdx = aFrom.mCurIdx;
        }
        /// <summary>
        /// Stores a new CommodityItem built from item, not item itself, so later edits to the
        /// caller's object do not reach the list.
        /// </summary>
        public void AddItem(CommodityItem item)
        {
            CommodityItem copy = new CommodityItem(item);
            mTheList.Add(copy);
        }
        public int GetCount()
        {
            return mTheList.Count;
        }

        public CommodityItem GetItem(int idx)
        {
            if (idx < 0 || idx >= mTheList.Count) return null;
            return mTheList[idx];
        }
        /// <summary>
        /// Returns false instead of throwing for an index outside 0..Count-1; items after the
        /// removed one shift down by one.
        /// </summary>
        public bool RemoveAt(int aIdx)
        {
            if (aIdx < 0 || aIdx >= mTheList.Count) return false;
            mTheList.RemoveAt(aIdx);
            return true;
        }
        /// <summary>
        /// List.Remove removes only the first matching element and returns false when there is
        /// none.
        /// </summary>
        public bool Remove(CommodityItem aItem)
        {
            if (aItem == null) { return false; }
            return mTheList.Remove(aItem);
        }
        /// <summary>
        /// Lets foreach run over a CommodityList directly. It yields the items in list order as
        /// CommodityItems.
        /// </summary>
        public IEnumerator<CommodityItem> GetEnumerator()
        {
            foreach (CommodityItem obj in mTheList)
                yield return obj;
        }
        /// <summary>
        /// Each Find method returns the index of the first item whose field equals aValue, or -1;
        /// the matching Get method returns that item itself, or null. Strings are compared with ==,
        /// an ordinal, case-sensitive match.
        /// </summary>
        public int FindName(string aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].NameValue == aValue) return ii;
            }
            return -1;
        }
        public CommodityItem GetName(string aValue)
        {
            foreach (CommodityItem item in mTheList)
            {
                if (item.NameValue == aValue) return item;
            }
            return null;
        }
        public int FindCategory(string aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].Category == aValue) return ii;
            }
            return -1;
        }
        public CommodityItem GetCategory(string aValue)
        {
            foreach (CommodityItem item in mTheList)
            {
                if (item.Category == aValue) return item;
            }
            return null;
        }
        public int FindAmount(int aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].AmountValue == aValue) return ii;
            }
            return -1;
        }
        public CommodityItem GetAmount(int aValue)
        {
            foreach (CommodityItem item in mTheList)
            {
                if (item.AmountValue == aValue) return item;
            }
            return null;
        }
        public int FindMax(int aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].MaxValue == aValue) return ii;
            }
            return -1;
        }
        public CommodityItem GetMax(int aValue)
        {
            foreach (CommodityItem item in mTheList)
            {
                if (item.MaxValue == aValue) return item;
            }
            return null;
        }
        /// <summary>
        /// Uses the same bounds rule as the indexer, so the -1 left by Reset yields null.
        /// </summary>
        public CommodityItem GetCurrentItem()
        {
            if (mCurIdx < 0 || mCurIdx >= mTheList.Count) return null;
            return mTheList[mCurIdx];
        }
        /// <summary>
        /// Static so it can be called with a null reference, which gives the text "null".
        /// </summary>
        public static String ToStringP(CommodityList aValue)
        {
            if (aValue == null) return "null";
            return aValue.ToString();
        }
        /// <summary>
        /// Shows only the item count, not the items, e.g. "mTheList= (Cnt=3), mCurIdx=1".
        /// </summary>
        public override String ToString()
        {
            String aAS = "mTheList= " + ((mTheList == null) ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")") +
                ", mCurIdx=" + mCurIdx.ToString();
            return aAS;
        }
        /// <summary>
        /// The level check is inside LogitDetailToString, so no detail text is built when aLevel is
        /// not enabled.
        /// </summary>
        public void Logit(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
            String detail = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, detail);
        }
        /// <summary>
        /// Depth sets how far down the items are logged: CurObj gives only the one-line header;
        /// TopObj logs each item at TopObj, TopChildL at Summary and Summary at CurObj; any other
        /// depth writes "unknown" for every item. Each item gets four more spaces of indent and a
        /// header like "[0]:".
        /// </summary>
        public String LogitDetailToString(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            String ourIndent = "    ";
            if (aDepth == LogDocDepth.CurObj)
            {
                sb.Append(aIndent + aHeader + " CommodityList. CurIdx=" + mCurIdx.ToString() + 
                    ", item count=" + mTheList.Count.ToString() + ":");
                return sb.ToString();
            }
            // Starts the block with an empty line so the header begins on a line of its own.
            sb.AppendLine();
            sb.AppendLine(aIndent + aHeader + " CommodityList. CurIdx=" + mCurIdx.ToString() + 
                ", item count=" + mTheList.Count.ToString() + " (" + aDepth.ToString() + "):");
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                String detail;
                switch (aDepth)
                {
                    case LogDocDepth.TopObj: detail = mTheList[ii].LogitDetailToString(aLevel, aIndent + ourIndent, "[" + ii.ToString() + "]:", LogDocDepth.TopObj); break;
                    case LogDocDepth.TopChildL: detail = mTheList[ii].LogitDetailToString(aLevel, aIndent + ourIndent, "[" + ii.ToString() + "]:", LogDocDepth.Summary); break;
                    case LogDocDepth.Summary: detail = mTheList[ii].LogitDetailToString(aLevel, aIndent + ourIndent, "[" + ii.ToString() + "]:", LogDocDepth.CurObj); break;
                    default: detail = "unknown"; break;
                }
                sb.AppendLine(detail);
            }
            sb.Append(aIndent + ourIndent + "End of CommodityList");
            return sb.ToString();
        }

        /// <summary>
        /// Any serializer failure is logged and rethrown wrapped in an Exception with the message
        /// "ToXML", so callers must catch it; WriteFile does.
        /// </summary>
        public String ToXML()
        {
            try
            {
                XmlSerializer aSerializer = new XmlSerializer(typeof(CommodityList));
                using (StringWriter textWriter = new Utf8StringWriter())
                {
                    aSerializer.Serialize(textWriter, this);
                    return textWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }
        /// <summary>
        /// Does not read or change this object; it returns a new CommodityList, or null for a null
        /// or empty string. Parse errors are logged and rethrown wrapped as "FromXML".
        /// </summary>
        public CommodityList FromXML(String xml)
        {
            CommodityList tt = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(CommodityList));
                    tt = (CommodityList)deserializer.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return tt;
        }

        /// <summary>
        /// Creates or overwrites the file; any failure, including one thrown by ToXML, is logged at
        /// Info and reported as false rather than thrown.
        /// </summary>
        public bool WriteFile(String fileName)
        {
            try
            {
                using StreamWriter streamWriter = new StreamWriter(fileName);
                streamWriter.Write(ToXML());
                streamWriter.Close();
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the whole file, parses it with FromXML and copies the result in with Set. An empty
        /// file makes FromXML return null, Set then throws at once and the method returns false
        /// with this object unchanged.
        /// </summary>
        public bool ReadFile(String fileName)
        {
            try
            {
                using StreamReader streamReader = new StreamReader(fileName);
                String line = streamReader.ReadToEnd();
                streamReader.Close();
                CommodityList fi2 = FromXML(line);
                Set(fi2);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Self-check: builds a one-item list and a copy with two more items, checks that FindName
        /// misses "unused" and finds the first item's name, removes that item, then writes
        /// testCommodity.xml in the working directory and reads it back into list1. Any failed step
        /// or exception is logged and gives false.
        /// </summary>
        public static bool Tester()
        {
            String testFile = "testCommodity.xml";

            CommodityItem item1, addItem, updItem;
            CommodityList list1, list2;
            int fIdx;
            try
            {
                logger.Info("");
                list1 = new CommodityList(new List<CommodityItem>(), 2);
                item1 = CommodityItem.BuildSample(1);
                list1.AddItem(item1);

                logger.Info("Tester:2: 1 item list string=[" + list1.ToString() + "]");

                list2 = new CommodityList(list1);
                addItem = CommodityItem.BuildSample(2);
                list2.AddItem(addItem);
                updItem = CommodityItem.BuildSample(3);
                list2.AddItem(updItem);
                list2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.TopObj);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            try
            {
                list2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.TopObj);
                fIdx = list2.FindName("unused");
                if (fIdx >= 0) { logger.Info("Tester: FindName(unused) succeeded, returning false"); return false; }
                // list2[0] came from the copy constructor's copy of item1, so its name is known to
                // be in the list.
                fIdx = list2.FindName(list2[0].NameValue);
                if (fIdx < 0) { logger.Info("Tester:5: FindName(list2[0].NameValue) failed, returning false"); return false; }
                if (!list2.RemoveAt(fIdx)) { logger.Info("Tester:6: list2.RemoveAt(" + fIdx.ToString() + ") failed, returning false"); return false; }
                list2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.CurObj);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            try
            {
                if (!list2.WriteFile(testFile)) { logger.Info("Tester:7: list2 WriteFile(" + testFile + ") failed, returning false"); return false; }
                    if (!list1.ReadFile(testFile)) { logger.Info("Tester:8: ReadFile(" + testFile + ") failed, returning false"); return false; }
                    list1.Logit(LogLevel.Info, "", "Tester:9: Read " + testFile + ":", LogDocDepth.TopObj);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// For aValue 1, 2 or 3 the list gets three items from CommodityItem.BuildSample with that
        /// value; any other value uses -1 for all three. The current index is set to 1.
        /// </summary>
        public static CommodityList BuildSample(int aValue)
        {
            CommodityItem item;
            CommodityList list1 = new CommodityList(new List<CommodityItem>(), 1);
            if (aValue == 1 || aValue == 2 || aValue == 3)
            {
                item = CommodityItem.BuildSample(aValue);
                list1.AddItem(item);

                item = CommodityItem.BuildSample(aValue);
                list1.AddItem(item);

                item = CommodityItem.BuildSample(aValue);
                list1.AddItem(item);
            }
            else
            {
                item = CommodityItem.BuildSample(-1);
                list1.AddItem(item);

                item = CommodityItem.BuildSample(-1);
                list1.AddItem(item);

                item = CommodityItem.BuildSample(-1);
                list1.AddItem(item);
            }
            return list1;
        }

        /// <summary>
        /// Adds zero, one or two support items, each from a different randomly chosen entry of
        /// supportL. Entries that are used are removed from the caller's list, so supportL changes;
        /// an empty list adds nothing.
        /// </summary>
        public void AddSupportItems(List<String> supportL)
        {
            if (supportL.Count < 1) return;
            // Next(100) gives 0 to 99, so this yields 1 in 84 of 100 calls and 0 in 16.
            int numCla = Utility.rnd.Next(100) > 15 ? 1 : 0;         // random 1 or 0 modifiers, favoring 1
            if (numCla == 0) return;
            // Values above 70 are 29 of the 100, so a second item is asked for in about 29% of the
            // calls that get this far.
            if (Utility.rnd.Next(100) > 70) numCla++;    // favoring 1, maybe add one more
            // Clamping means a one-entry supportL never asks for two, which keeps supportL.Count
            // above zero for the second Next call after the first RemoveAt.
            if (numCla > supportL.Count) numCla = supportL.Count;
            int idx = Utility.rnd.Next(supportL.Count);
            // The category comes from the first choice's name; if CatFromName gives null, the
            // method stops before removing the entry or adding anything.
            List<String> mL = CommodityItem.ChoicesFromCat(supportL[idx]);
            String aCat = CommodityItem.CatFromName(mL[0]);
            if (aCat == null) return;
            supportL.RemoveAt(idx);
            // Unlike AddItem, the new item goes into the list directly, without another copy being
            // made.
            CommodityItem co = new CommodityItem(mL[Utility.rnd.Next(mL.Count)], 3, 3, 1, 2, aCat);
            mTheList.Add(co);
            if (numCla > 1)
            {
                idx = Utility.rnd.Next(supportL.Count);
                mL = CommodityItem.ChoicesFromCat(supportL[idx]);
                aCat = CommodityItem.CatFromName(mL[0]);
                if (aCat == null) return;
                supportL.RemoveAt(idx);
                co = new CommodityItem(mL[Utility.rnd.Next(mL.Count)], 3, 3, 1, 2, aCat);
                mTheList.Add(co);
            }
        }

        /// <summary>
        /// Stops at the first item whose UpdateSample returns false; items before it keep their
        /// changes.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");
            foreach (CommodityItem item in mTheList)
            {
                if (!item.UpdateSample()) return false;
            }
            return true;
        }
        /// <summary>
        /// Tries levels 2, 3 and 4 in order and returns the first one that every non-support item
        /// has, or 0 if none fits. Levels {3, 3} plus a support item give 3; {2, 3} give 0. An
        /// empty list, or one holding only support items, returns 2 because nothing fails the first
        /// check.
        /// </summary>
        public int MainOfSameLevel()
        {
            // this will ignore a Support item
            for (int targLevel = 2; targLevel < 5; targLevel++)
            {
                bool levelCond = true;
                foreach (CommodityItem cItem in mTheList)
                {
                    if (cItem.Category == CommodityItem.COMMOD_SUPPORT_CAT) continue;
                    if (cItem.GetLevel() != targLevel)
                    {
                        levelCond = false; // this one is trouble, break
                        break;
                    }
                }
                if (levelCond) return targLevel; // all items in list match at this level
            }
            return 0;
        }
        /// <summary>
        /// True as soon as any item's Category equals COMMOD_SUPPORT_CAT.
        /// </summary>
        internal bool HasSupport()
        {
            foreach (CommodityItem cItem in mTheList)
            {
                if (cItem.Category == CommodityItem.COMMOD_SUPPORT_CAT) return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the non-support item with the lowest level, skipping items where IsAnyLevel is
        /// true and items already at level 4; ties go to the earliest item because the test is
        /// strict. Levels {3, 2, 2, 4} give the first level-2 item. Returns null when nothing
        /// qualifies; 999 only serves as a start value above any real level.
        /// </summary>
        public CommodityItem GetItemToExperience()
        {
            int lowLevel = 999;
            CommodityItem retItem = null;
            foreach (CommodityItem cItem in mTheList)
            {
                if (cItem.IsAnyLevel()) continue;
                if (cItem.IsSupportItem()) continue;
                int itemLevel = cItem.GetLevel();
                if (itemLevel == 4) continue;
                if (itemLevel < lowLevel)
                {
                    lowLevel = itemLevel;
                    retItem = cItem;
                }
            }
            return retItem;
        }

        /// <summary>
        /// A non-null aNameVal renames ci in place; a null one removes ci from this list instead.
        /// The amount is set in both cases, so a removed item still gets aAmountVal on the detached
        /// object.
        /// </summary>
        internal void AdjustCategory(CommodityItem ci, string aNameVal, int aAmountVal)
        {
            if (aNameVal != null) ci.NameValue = aNameVal;
            else Remove(ci);
            ci.AmountValue = aAmountVal;
        }

        /// <summary>
        /// Joins "amount name" for each item with ", ", so items named X and Y with amounts 3 and 2
        /// give "3 X, 2 Y"; an empty list gives "".
        /// </summary>
        public String ToDescString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (CommodityItem cItem in mTheList)
            {
                if (sb.Length < 1)  sb.Append(cItem.AmountValue.ToString() + " " + cItem.NameValue);
                else sb.Append(", " + cItem.AmountValue.ToString() + " " + cItem.NameValue);
            }
            return sb.ToString();
        }
   }
}
