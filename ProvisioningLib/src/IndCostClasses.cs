/*
 * Defines a cost record made of a type, a subtype, a level and four integer costs, and a list of
 * such records with a current index and a header. Both classes follow the same pattern: Reset
 * fills sentinel defaults, Set copies field by field, and the copying constructors and AddItem
 * store copies of items rather than the caller's objects. Each class can render itself for NLog at
 * several LogDocDepth settings, and the list hands each item's text to the item's own formatter at
 * a shifted depth. Persistence goes through XmlSerializer: ToXML and FromXML work on strings, and
 * WriteFile and ReadFile wrap them with file I/O and report failure as false. Static BuildSample
 * and Tester methods build sample data and run a write-then-read round trip.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using NLog;

using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
    /// <summary>
    /// XmlSerializer does not need Serializable; it uses the public parameterless constructor and
    /// the public read-write properties, so each ...Value property becomes an XML element. Because
    /// that constructor calls Reset, any element missing from the XML leaves its field at the Reset
    /// default.
    /// </summary>
    [Serializable()]
    public class IndCostItem
    {
        // members
        private string mIndType;
        private string mSubType;
        /// <summary>
        /// Reset uses -1 as the unset value for the level and all four costs. No member here checks
        /// for negatives, so -1 flows through comparisons, finders and log output like any other
        /// number.
        /// </summary>
        private int mLevel;
        private int mFoodCost;
        private int mWoodCost;
        private int mOreCost;
        private int mPopCost;

        // properties
        public string IndTypeValue
        {
            get { return mIndType; }
            set { mIndType = value; }
        }
        public string SubTypeValue
        {
            get { return mSubType; }
            set { mSubType = value; }
        }
        public int LevelValue
        {
            get { return mLevel; }
            set { mLevel = value; }
        }
        public int FoodCostValue
        {
            get { return mFoodCost; }
            set { mFoodCost = value; }
        }
        public int WoodCostValue
        {
            get { return mWoodCost; }
            set { mWoodCost = value; }
        }
        public int OreCostValue
        {
            get { return mOreCost; }
            set { mOreCost = value; }
        }
        public int PopCostValue
        {
            get { return mPopCost; }
            set { mPopCost = value; }
        }

        // constructors
        public IndCostItem()
        {
            // A default-built item is recognisable by its 'unused' strings and -1 numbers, and
            // BuildSample returns exactly this for sample numbers it doesn't know.
            Reset();
        }
        public IndCostItem(string aIndType, string aSubType, int aLevel, int aFoodCost, int aWoodCost, int aOreCost, int aPopCost)
        {
            Set(aIndType, aSubType, aLevel, aFoodCost, aWoodCost, aOreCost, aPopCost);
        }
        public IndCostItem(IndCostItem aItem)
        {
            // A null aItem throws NullReferenceException inside Set, so a copy can't be built from
            // null.
            Set(aItem);
        }

        // methods
        public void Reset()
        {
            // IndCostList's Tester searches for this 'unused' value with FindIndType to check that
            // no default item ended up in a built list.
            mIndType = "unused";
            mSubType = "unused";
            mLevel = -1;
            mFoodCost = -1;
            mWoodCost = -1;
            mOreCost = -1;
            mPopCost = -1;
        }

        public void Set(string aIndType, string aSubType, int aLevel, int aFoodCost, int aWoodCost, int aOreCost, int aPopCost)
        {
            mIndType = aIndType;
            mSubType = aSubType;
            mLevel = aLevel;
            mFoodCost = aFoodCost;
            mWoodCost = aWoodCost;
            mOreCost = aOreCost;
            mPopCost = aPopCost;
        }

        /// <summary>
        /// Reads aFrom's private fields directly. Strings are immutable, so sharing their
        /// references still leaves the two items independent. ReadFile uses this overload to
        /// overwrite the current object in place with a freshly deserialized one.
        /// </summary>
        public void Set(IndCostItem aFrom)
        {
            mIndType = aFrom.mIndType;
            mSubType = aFrom.mSubType;
            mLevel = aFrom.mLevel;
            mFoodCost = aFrom.mFoodCost;
            mWoodCost = aFrom.mWoodCost;
            mOreCost = aFrom.mOreCost;
            mPopCost = aFrom.mPopCost;
        }

        // log
        public static string ToStringP(IndCostItem aValue)
        {
            // This wrapper is null-safe for log text: a null item prints as the word null instead
            // of throwing.
            if (aValue == null)
            { return "null"; }
            return aValue.ToString();
        }
        public override string ToString()
        {
            // For example, BuildSample(1) prints mIndType='aaa', mSubType='aaa', mLevel=1,
            // mFoodCost=1, mWoodCost=1, mOreCost=1, mPopCost=2 on one line. LogitDetailToString
            // reuses this text for its Detail depth.
            return "mIndType='" + mIndType + "', mSubType='" + mSubType + "', mLevel=" + mLevel.ToString() +
                ", mFoodCost=" + mFoodCost.ToString() + ", mWoodCost=" + mWoodCost.ToString() + ", mOreCost=" + mOreCost.ToString() +
                ", mPopCost=" + mPopCost.ToString();
        }

        // log the cost item
        public static string CLASS_NAME = typeof(IndCostItem).ToString();
        /// <summary>
        /// Each of the two classes owns an NLog logger named after that class. The item logger's
        /// level therefore also decides whether item lines appear inside a list's log output.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string logStr = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, logStr);
        }
        public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            // When WithinLoggerLevel rejects aLevel for this class's logger, the method returns an
            // empty string before doing any formatting.
            if (!WithinLoggerLevel(logger, aLevel))
            { return ""; }

            StringBuilder sb = new StringBuilder();
            // Detail gives one line with no trailing newline. Every other depth, Min, Mid and Max
            // alike, gives the same four-line block ending in a newline. IndCostList relies on
            // this difference when it lays out nested items.
            if (aDepth == LogDocDepth.Detail)
            {
                sb.Append(aIndent + aHeader + " " + this.ToString());
                return sb.ToString();
            }
            sb.AppendLine(aIndent + aHeader + " IndCostItem (" + aDepth.ToString() + "):");
            sb.AppendLine(aIndent + "    mIndType='" + mIndType + "', mSubType='" + mSubType + "', mLevel=" + mLevel.ToString());
            sb.AppendLine(aIndent + "    mFoodCost=" + mFoodCost.ToString() + ", mWoodCost=" + mWoodCost.ToString() + ", mOreCost=" +
                mOreCost.ToString() + ", mPopCost=" + mPopCost.ToString());
            sb.AppendLine(aIndent + "    End of IndCostItem");
            return sb.ToString();
        }

        // save class to xml file
        public string ToXML()
        {
            // Any serializer failure is logged and rethrown wrapped in an Exception with message
            // 'ToXML', with the original as InnerException. WriteFile catches this and turns it
            // into false.
            string result = "";
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(IndCostItem));
                // Serialize writes an XML declaration whose encoding label is taken from this
                // writer's Encoding property.
                using (StringWriter wtr = new Utf8StringWriter())
                {
                    xs.Serialize(wtr, this);
                    result = wtr.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
            return result;
        }

        // restore class from xml file
        public IndCostItem FromXML(string xml)
        {
            // Nothing in this instance is read or changed. The method returns a new object, or
            // null when xml is null or empty, in which case the serializer is never called.
            // Malformed XML is logged and rethrown wrapped with message 'FromXML'.
            IndCostItem result = null;

            if ((xml != null) && (xml.Length > 0))
            {
                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(IndCostItem));
                    StringReader rdr = new StringReader(xml);
                    result = (IndCostItem)xs.Deserialize(rdr);
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return result;
        }
        /// <summary>
        /// The StreamWriter creates or truncates the file before ToXML runs. If serialization then
        /// throws, the file is left empty and false is returned, and a later ReadFile of that file
        /// also returns false because FromXML yields null.
        /// </summary>
        public bool WriteFile(string fileName)
        {
            try
            {
                using StreamWriter wr = new StreamWriter(fileName);
                wr.Write(this.ToXML());
                // Close flushes and closes the file. The using declaration disposes the writer
                // again at the end of the try block, which does nothing more to a closed writer.
                wr.Close();
            }
            catch (Exception ex)
            {
                // Failures are logged at Info, not Error, and are reported to the caller only
                // through the false return.
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the whole file, deserializes it into a new object and copies that object's fields
        /// into this one. Every failure is caught: a missing file, bad XML, or an empty file where
        /// FromXML returns null and Set then throws on its first read. In each case this instance
        /// is left unchanged.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            try
            {
                using StreamReader re = new StreamReader(fileName);
                string input = re.ReadToEnd();
                re.Close();
                IndCostItem correct = this.FromXML(input);
                this.Set(correct);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        // tester
        public static bool Tester()
        {
            // The file is written to the working directory under a fixed name that
            // IndCostList.Tester also uses, so each run overwrites the other's file.
            string fname = "testIndCost.xml";
            logger.Info("");
            logger.Info("Tester:1:");

            IndCostItem item1, item2, item3;
            try
            {
                item1 = new IndCostItem();
                item2 = BuildSample(1);
                // item3 is a copy of item2, so changing its type to 'bbb' leaves item2 at 'aaa'.
                // The two Logit calls below then show both layouts: Min as a block and Detail as
                // one line.
                item3 = new IndCostItem(item2);
                item3.IndTypeValue = "bbb";
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Constructor test got ex: " + ex);
                return false;
            }
            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(item2) + "]");
                logger.Info("");
                item2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.Min);
                item3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.Detail);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }
            try
            {
                logger.Info("");
                if (!item2.WriteFile(fname))
                {
                    logger.Info("Tester: WriteFile(" + fname + ") failed, returning false");
                    return false;
                }
                // item1 starts with Reset defaults and, if ReadFile succeeds, ends holding item2's
                // values ('aaa', 'aaa', 1, 1, 1, 1, 2). The values are only logged, not compared.
                if (!item1.ReadFile(fname))
                {
                    logger.Info("Tester: Read " + fname + " failed, returning false");
                    return false;
                }
                item1.Logit(LogLevel.Info, "", "Tester: Read " + fname + ":", LogDocDepth.Min);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write test got ex: " + ex);
                return false;
            }
            logger.Info("Tester: tests completed successfully");
            return true;
        }
        /// <summary>
        /// Sample numbers 1 to 3 give items whose strings repeat the letter a, b or c and whose
        /// level and three resource costs equal the number, with the population cost fixed at 2.
        /// Any other number gives a Reset default item.
        /// </summary>
        public static IndCostItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue.ToString() + "'");
            IndCostItem result;
            if (aValue == 1)
            {
                string dt = "aaa";
                string st = "aaa";
                int lv = 1;
                int fc = 1;
                int wc = 1;
                int oc = 1;
                int pb = 2;
                result = new IndCostItem(dt, st, lv, fc, wc, oc, pb);
            }
            else if (aValue == 2)
            {
                string dt = "bbb";
                string st = "bbb";
                int lv = 2;
                int fc = 2;
                int wc = 2;
                int oc = 2;
                int pb = 2;
                result = new IndCostItem(dt, st, lv, fc, wc, oc, pb);
            }
            else if (aValue == 3)
            {
                string dt = "ccc";
                string st = "ccc";
                int lv = 3;
                int fc = 3;
                int wc = 3;
                int oc = 3;
                int pb = 2;
                result = new IndCostItem(dt, st, lv, fc, wc, oc, pb);
            }
            else
            {
                result = new IndCostItem();
            }
            return result;
        }
        /// <summary>
        /// Only the type is overwritten, with 'bbb', and the method returns true in every case.
        /// IndCostList.UpdateSample calls this on each stored item.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mIndType = bbb");
            mIndType = "bbb";
            return true;
        }
    }//end IndCostItem

    // ===========================================================================

    [Serializable()]
    public class IndCostList
    {
        // instance members
        private System.Collections.Generic.List<IndCostItem> mTheList;
        /// <summary>
        /// No member keeps this index in range. Reset sets -1, Set and the constructors accept any
        /// value, and RemoveAt does not shift it, so after a removal it may point at a different
        /// item or past the end. GetCurrentItem returns null whenever it is out of range.
        /// </summary>
        private Int32 mCurIdx;
        private string mHeader;
        // properties
        public System.Collections.Generic.List<IndCostItem> TheListValue
        {
            get { return mTheList; }
            // The setter stores the given list itself, unlike Set and AddItem, so later changes to
            // that list show up here. ToString tolerates a null list, but the other members read
            // mTheList directly and need it to be non-null.
            set { mTheList = value; }
        }
        public Int32 CurIdxValue
        {
            get { return mCurIdx; }
            set { mCurIdx = value; }
        }
        public string HeaderValue
        {
            get { return mHeader; }
            set { mHeader = value; }
        }

        /// <summary>
        /// Excluded from XML so that only the three properties are serialized. Out-of-range reads
        /// give null and out-of-range writes are ignored, so the indexer can replace items but
        /// never append. It stores the given reference, not a copy, and a null stored this way
        /// makes the finders and GetCombo throw when they reach it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public IndCostItem this[Int32 index]
        {
            get
            {
                if ((index < 0) || (index >= mTheList.Count))
                { return null; }
                return mTheList[index];
            }
            set
            {
                if ((index < 0) || (index >= mTheList.Count))
                { return; }
                mTheList[index] = value;
            }
        }

        // constructors
        public IndCostList()
        {
            Reset();
        }
        public IndCostList(System.Collections.Generic.List<IndCostItem> aTheList, Int32 aCurIdx, string aHeader)
        {
            Set(aTheList, aCurIdx, aHeader);
        }
        public IndCostList(IndCostList aItem)
        {
            Set(aItem);
        }

        // operations
        public void Reset()
        {
            // Leaves an empty list with no current item, so the logs show item count=0 and
            // CurIdx=-1.
            mTheList = new System.Collections.Generic.List<IndCostItem>();
            mCurIdx = -1;
            mHeader = "unused";
        }
        /// <summary>
        /// Builds a new list of item copies, so neither the caller's list nor its items are shared
        /// afterwards. A null aTheList or a null element throws NullReferenceException. Because
        /// mTheList is replaced first, a throw partway through leaves this object holding the
        /// partial copy with the old index and header.
        /// </summary>
        public void Set(System.Collections.Generic.List<IndCostItem> aTheList, int aCurIdx, string aHeader)
        {
            mTheList = new System.Collections.Generic.List<IndCostItem>();
            foreach (IndCostItem ii in aTheList)
            {
                mTheList.Add(new IndCostItem(ii));
            }
            mCurIdx = aCurIdx;
            mHeader = aHeader;
        }
        public void Set(IndCostList aFrom)
        {
            // Passing this list to itself still works: lFromList keeps the old list while mTheList
            // is replaced, so the items are copied rather than lost.
            System.Collections.Generic.List<IndCostItem> lFromList = aFrom.mTheList;
            mTheList = new System.Collections.Generic.List<IndCostItem>();
            foreach (IndCostItem item in lFromList)
            {
                mTheList.Add(new IndCostItem(item));
            }
            mCurIdx = aFrom.mCurIdx;
            mHeader = aFrom.mHeader;
        }

        public void AddItem(IndCostItem item)
        {
            // Appends a copy, so changing item afterwards doesn't affect the list, and a null item
            // throws. GetItem, the indexer and the finders hand back references to these stored
            // copies, so edits made through them do change the list.
            IndCostItem newItem = new IndCostItem(item);
            mTheList.Add(newItem);
        }

        public Int32 GetCount()
        {
            return mTheList.Count;
        }
        public IndCostItem GetItem(Int32 idx)
        {
            if ((idx < 0) || (idx >= mTheList.Count))
            { return null; }
            return (mTheList[idx]);
        }
        /// <summary>
        /// Returns false for an index outside 0..Count-1 instead of throwing. Later items shift
        /// down by one.
        /// </summary>
        public bool RemoveAt(Int32 aIdx)
        {
            if ((aIdx < 0) || (aIdx >= mTheList.Count))
            {
                return false;
            }
            mTheList.RemoveAt(aIdx);
            return true;
        }
        /// <summary>
        /// A public GetEnumerator is enough for foreach over this class, which yields the stored
        /// items in order. The iterator walks mTheList lazily, so adding or removing items mid-loop
        /// makes the List enumerator throw InvalidOperationException.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (var value in mTheList)
            {
                yield return (value);
            }
        }

        /// <summary>
        /// Each Find method returns the index of the first match, scanning from 0, or -1 when
        /// nothing matches. Each matching Get method returns the first matching item itself, or
        /// null. Strings are compared with ordinal, case-sensitive equality. Example: for Tester's
        /// list2 with types aaa, bbb and ccc, FindIndType("aaa") returns 0 and
        /// FindIndType("unused") returns -1.
        /// </summary>
        public Int32 FindIndType(string aValue)
        {
            for (Int32 i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].IndTypeValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public IndCostItem GetIndType(string aValue)
        {
            foreach (IndCostItem item in mTheList)
            {
                if (item.IndTypeValue == aValue)
                {
                    return (item);
                }
            }
            return null;
        }
        /// <summary>
        /// Follows the same first-match rule on the subtype; when subtypes repeat, the later
        /// duplicates can't be reached through this method.
        /// </summary>
        public Int32 FindSubType(string aValue)
        {
            for (Int32 i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].SubTypeValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public IndCostItem GetSubType(string aValue)
        {
            foreach (IndCostItem item in mTheList)
            {
                if (item.SubTypeValue == aValue)
                {
                    return (item);
                }
            }
            return null;
        }
        /// <summary>
        /// A search for level -1 matches any item still at its Reset default.
        /// </summary>
        public Int32 FindLevel(Int32 aValue)
        {
            for (Int32 i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].LevelValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public IndCostItem GetLevel(int aValue)
        {
            foreach (IndCostItem item in mTheList)
            {
                if (item.LevelValue == aValue)
                {
                    return (item);
                }
            }
            return null;
        }
        /// <summary>
        /// Costs must match exactly; there is no range or minimum search.
        /// </summary>
        public Int32 FindFoodCost(int aValue)
        {
            for (Int32 i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].FoodCostValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public IndCostItem GetFoodCost(int aValue)
        {
            foreach (IndCostItem item in mTheList)
            {
                if (item.FoodCostValue == aValue)
                {
                    return (item);
                }
            }
            return null;
        }
        public Int32 FindWoodCost(int aValue)
        {
            for (Int32 i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].WoodCostValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public IndCostItem GetWoodCost(int aValue)
        {
            foreach (IndCostItem item in mTheList)
            {
                if (item.WoodCostValue == aValue)
                {
                    return (item);
                }
            }
            return null;
        }
        public Int32 FindOreCost(int aValue)
        {
            for (Int32 i = 0; i < mTheList.Count; ++i)
            {
                if (mTheList[i].OreCostValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        }
        public IndCostItem GetOreCost(int aValue)
        {
            foreach (IndCostItem item in mTheList)
            {
                if (item.OreCostValue == aValue)
                {
                    return (item);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for -1 and for any index at or past Count. In Tester, list2 keeps CurIdx 2
        /// after a removal leaves two items, so this call would return null there.
        /// </summary>
        public IndCostItem GetCurrentItem()
        {
            if ((mCurIdx < 0) || (mCurIdx >= mTheList.Count))
            { return null; }
            return (mTheList[mCurIdx]);
        }

        // log
        public static string ToStringP(IndCostList aValue)
        {
            if (aValue == null)
            { return "null"; }
            return aValue.ToString();
        }
        public override string ToString()
        {
            // Reports only the item count, not the items. A fresh list, for example, gives
            // mTheList= (Cnt=0), mCurIdx=-1, mHeader='unused'.
            return "mTheList= " + ((mTheList == null) ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")") +
                ", mCurIdx=" + mCurIdx.ToString() + ", mHeader='" + mHeader + "'";
        }

        // log the cost list
        public static string CLASS_NAME = typeof(IndCostList).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string logStr = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, logStr);
        }
        public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            if (!WithinLoggerLevel(logger, aLevel))
            { return ""; }

            StringBuilder sb = new StringBuilder();
            // Detail gives only a one-line summary and lists no items.
            if (aDepth == LogDocDepth.Detail)
            {
                sb.Append(aIndent + aHeader + " IndCostList. CurIdx=" + mCurIdx.ToString() + ", item count=" + mTheList.Count.ToString() + ":");
                return sb.ToString();
            }
            // The leading empty line makes the block start on its own line, below the log entry's
            // prefix.
            sb.AppendLine();
            sb.AppendLine(aIndent + aHeader + " IndCostList. CurIdx=" + mCurIdx.ToString() + ", item count=" + mTheList.Count.ToString() + " (" + aDepth.ToString() + "):");
            int i;
            // Each item's text passes through the item class's own logger check, so if that logger
            // is disabled at aLevel, each item contributes an empty line.
            for (i = 0; i < mTheList.Count; ++i)
            {
                string outString;
                // Each list depth maps to an item depth. Min keeps Min, which gives an item block.
                // Mid asks for Max, which gives the same block because items treat every
                // non-Detail depth alike. Max asks for Detail, which gives one line per item. Any
                // other depth writes 'unknown' for each item.
                switch (aDepth)
                {
                    case LogDocDepth.Min:
                        // Item blocks already end in a newline and AppendLine adds another, so Min
                        // and Mid leave a blank line after each item, while the Detail lines from
                        // the Max case don't.
                        outString = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
                        break;
                    case LogDocDepth.Mid:
                        outString = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.Max);
                        break;
                    case LogDocDepth.Max:
                        outString = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.Detail);
                        break;
                    default:
                        outString = "unknown";
                        break;
                }
                sb.AppendLine(outString);
            }
            // The header is written after the items, at an eight-space indent.
            sb.AppendLine(aIndent + "        mHeader='" + mHeader + "'");
            sb.Append(aIndent + "    End of IndCostList");
            return sb.ToString();
        }

        // save to xml file
        public string ToXML()
        {
            string result = "";
            try
            {
                // The list, current index and header are written through the public properties,
                // and each item appears with IndCostItem's property elements. Errors are logged
                // and rethrown wrapped, as in the item class.
                XmlSerializer xs = new XmlSerializer(typeof(IndCostList));
                using (StringWriter wtr = new Utf8StringWriter())
                {
                    xs.Serialize(wtr, this);
                    result = wtr.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
            return result;
        }

        // restore from xml file
        public IndCostList FromXML(string xml)
        {
            // Deserialization runs the parameterless constructor and therefore Reset first, so a
            // document missing CurIdxValue or HeaderValue yields -1 or 'unused'.
            IndCostList result = null;

            if ((xml != null) && (xml.Length > 0))
            {
                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(IndCostList));
                    StringReader rdr = new StringReader(xml);
                    result = (IndCostList)xs.Deserialize(rdr);
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return result;
        }
        /// <summary>
        /// The flow is the same as IndCostItem.WriteFile, with the same empty-file outcome when
        /// serialization fails after the file has been opened.
        /// </summary>
        public bool WriteFile(string fileName)
        {
            try
            {
                using StreamWriter wr = new StreamWriter(fileName);
                wr.Write(this.ToXML());
                wr.Close();
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// On success, this list's items, index and header are replaced from the file, and the
        /// items pass through Set's per-item copy.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            try
            {
                using StreamReader re = new StreamReader(fileName);
                string input = re.ReadToEnd();
                re.Close();
                IndCostList correct = this.FromXML(input);
                // When the file is empty, FromXML returns null and Set throws before this list
                // changes, and this method returns false.
                this.Set(correct);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        // tester
        public static bool Tester()
        {
            // The file name is shared with IndCostItem.Tester, so running both overwrites the same
            // file.
            string fname = "testIndCost.xml";
            IndCostItem item1, item2, item3;
            IndCostList list1, list2;
            Int32 idx;

            try
            {
                logger.Info("");
                // list1 starts with CurIdx 2, header 'bbb' and, after the next AddItem, one 'aaa'
                // item. list2 copies it and adds 'bbb' and 'ccc', giving three items.
                list1 = new IndCostList(new System.Collections.Generic.List<IndCostItem>(), 2, "bbb");
                item1 = IndCostItem.BuildSample(1);
                list1.AddItem(item1);
                logger.Info("Tester:2: 1 item list string=[" + list1.ToString() + "]");
                list2 = new IndCostList(list1);
                item2 = IndCostItem.BuildSample(2);
                list2.AddItem(item2);
                item3 = IndCostItem.BuildSample(3);
                list2.AddItem(item3);
                list2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.Min);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }
            try
            {
                list2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.Min);
                // No built item carries the Reset type, so a hit on 'unused' would mean a default
                // item got in, and the test fails.
                idx = list2.FindIndType("unused");
                if (idx >= 0)
                {
                    logger.Info("Tester: FindIndType(unused) succeeded, returning false");
                    return false;
                }
                // list2[0] is the 'aaa' item, so idx is 0. Removing it leaves 'bbb' and 'ccc',
                // while CurIdx stays 2.
                idx = list2.FindIndType(list2[0].IndTypeValue);
                if (idx < 0)
                {
                    logger.Info("Tester:5: FindIndType(list2[0].IndTypeValue) failed, returning false");
                    return false;
                }
                if (!list2.RemoveAt(idx))
                {
                    logger.Info("Tester:6: list2.RemoveAt(" + idx.ToString() + ") failed, returning false");
                    return false;
                }
                list2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.Detail);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }
            try
            {
                if (!list2.WriteFile(fname))
                {
                    logger.Info("Tester:7: list2 WriteFile(" + fname + ") failed, returning false");
                    return false;
                }
                // Reading list2's file into list1 replaces list1's single item with the two
                // remaining ones and takes CurIdx 2 and header 'bbb' from list2. The result is
                // only logged, not compared.
                if (!list1.ReadFile(fname))
                {
                    logger.Info("Tester:8: ReadFile(" + fname + ") failed, returning false");
                    return false;
                }
                list1.Logit(LogLevel.Info, "", "Tester:9: Read " + fname + ":", LogDocDepth.Min);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// The result always holds three items, with CurIdx 1 and header 'aaa'. For 1 to 3 the
        /// items are three identical samples; for any other number they are three Reset defaults,
        /// because IndCostItem.BuildSample(-1) takes its fallback branch.
        /// </summary>
        public static IndCostList BuildSample(int aValue)
        {
            IndCostItem item;
            IndCostList result;
            result = new IndCostList(new System.Collections.Generic.List<IndCostItem>(), 1, "aaa");
            if ((aValue == 1) || (aValue == 2) || (aValue == 3))
            {
                item = IndCostItem.BuildSample(aValue);
                result.AddItem(item);
                item = IndCostItem.BuildSample(aValue);
                result.AddItem(item);
                item = IndCostItem.BuildSample(aValue);
                result.AddItem(item);
            }
            else
            {
                item = IndCostItem.BuildSample(-1);
                result.AddItem(item);
                item = IndCostItem.BuildSample(-1);
                result.AddItem(item);
                item = IndCostItem.BuildSample(-1);
                result.AddItem(item);
            }
            return result;
        }
        /// <summary>
        /// The loop stops at the first item that returns false, and an empty list returns true.
        /// Since IndCostItem.UpdateSample changes only the type, every item ends with type 'bbb'.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");
            foreach (IndCostItem item in mTheList)
            {
                if (!item.UpdateSample())
                {
                    return false;
                }
            }
            return true;
        }

        // extra finders, must be unique entries in the list
        public IndCostItem GetCombo(string aIndType, string aSubType, int aLevel)
        {
            // List.Find returns the first item matching all three keys, or null. For example, in
            // BuildSample(1) all three items match ('aaa', 'aaa', 1), and the first one is
            // returned.
            return mTheList.Find(
                x => (x.IndTypeValue == aIndType) && (x.SubTypeValue == aSubType) && (x.LevelValue == aLevel)
            );
        }
        public IndCostItem GetCombo(string aIndType, int aLevel)
        {
            // The subtype is ignored here, so items that differ only in subtype all match and the
            // earliest one wins.
            return mTheList.Find(
                x => (x.IndTypeValue == aIndType) && (x.LevelValue == aLevel)
            );
        }
    }//end IndCostList
}//end namespace ProvisioningLib
