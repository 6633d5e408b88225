using System; // for Exception et al

using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using static WpfGameLib.IdLibrary;
using static ProvisioningLib.Utility;
using System.Windows.Media.TextFormatting;
using System.Windows.Forms;
using System.Drawing.Printing;

using NLog; // for Logger, LogManager

namespace ProvisioningLib
{
    /// <summary>
    /// Ordered collection of placement entries, plus a current index, a description and an island
    /// size. XML holds the four public properties; the indexer is excluded.
    /// </summary>
    [Serializable()]
    public class AtlantisLocSettingList
    {
        // Meaningful name for this class for tracing purposes
        public static string CLASS_NAME = typeof(AtlantisLocSettingList).ToString();
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This is the backing store of this. i do NOT expect access to this to be peformed via [] operator
        /// or the GetEnumerator() routine.
        /// </summary>
        private List<AtlantisLocSettingItem> mTheList;

        /// <summary>
        /// The getter hands out the live list, not a copy. The setter stores the caller's
        /// reference. Either way, outside edits change this object, unlike AddItem and Set, which
        /// copy.
        /// </summary>
        public List<AtlantisLocSettingItem> TheListValue
        {
            get { return mTheList; }
            set { mTheList = value; }
        }

        private int mCurIdx;

        /// <summary>
        /// -1 means no current item. AddItem and RemoveAt never adjust this index, so after a
        /// removal it may point at a different item or past the end.
        /// </summary>
        public int CurIdxValue
        {
            get { return mCurIdx; }
            set { mCurIdx = value; }
        }

        /// <summary>
        /// Description of this setting - default: "unused"
        /// </summary>
        private string mDescription;

        public string DescriptionValue
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        

        private int mIslandSize;

        public int IslandSizeValue
        {
            get { return mIslandSize; }
            set { mIslandSize = value; }
        }

        /// <summary>
        /// you can use the [] operator of AtlantisLocSettingList to access any item 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [XmlIgnore()] // This disables xml serialization ofthe items of this class, since XML serialization of indexers is not supported.
        public AtlantisLocSettingItem this[int index]
        {
            // Out-of-range reads return null and out-of-range writes are silently ignored. The
            // setter stores the given reference without the copy that AddItem makes.
            get { 
                if (index < 0 || index >= mTheList.Count)
                {
                    return null;
                }
                return mTheList[index]; }
            set { 
                if (index < 0 || index >= mTheList.Count)
                {
                    return;
                }
                mTheList[index] = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AtlantisLocSettingList()        
        {
            Reset();            
        }

        /// <summary>
        /// This constructor allows caller to set all member variables 
        /// </summary>
        /// <param name="aTheList"></param>
        /// <param name="aCurIdx"></param>
        /// <param name="aDescription"></param>
        /// <param name="aIslandSize"></param>
        public AtlantisLocSettingList(List<AtlantisLocSettingItem> aTheList, int aCurIdx, string aDescription, int aIslandSize)
        {
            Set(aTheList, aCurIdx, aDescription, aIslandSize);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="aItem">From this profile item</param>
        public AtlantisLocSettingList(AtlantisLocSettingList aItem)
        {
            Set(aItem);
        }

        /// <summary>
        /// This returns this class to its default values
        /// </summary>
        public void Reset()
        {
            // This creates a fresh, empty list, so references previously handed out by
            // TheListValue no longer track this object.
            mTheList = new List<AtlantisLocSettingItem>();
            mCurIdx = -1;
            mDescription = "unused";
            mIslandSize = -1;
        }

        /// <summary>
        /// This method allows caller to set all member variables 
        /// </summary>
        /// <param name="aTheList"></param>
        /// <param name="aCurIdx"></param>
        /// <param name="aDescription"></param>
        /// <param name="aIslandSize"></param>
        public void Set(List<AtlantisLocSettingItem> aTheList, int aCurIdx, string aDescription, int aIslandSize)
        {
            // This is a deep copy: each item is copied, so later edits to the caller's list or its
            // items do not reach this one. aTheList and its entries must be non-null, or a
            // NullReferenceException is thrown.
            mTheList = new List<AtlantisLocSettingItem>();
            foreach (AtlantisLocSettingItem item in aTheList)
            {
                mTheList.Add(new AtlantisLocSettingItem(item));
            }

            mCurIdx = aCurIdx;
            mDescription = aDescription;
            mIslandSize = aIslandSize;
        }

        /// <summary>
        /// This also allows caller to set the member variables, but sets using a instance of this class
        /// </summary>
        /// <param name="aFrom">This instance will have its values copied into this class.</param>
        public void Set(AtlantisLocSettingList aFrom)
        {
            // aFrom is read before mTheList is replaced, so a null aFrom throws before any field
            // changes.
            List<AtlantisLocSettingItem> lFromList = aFrom.mTheList;
            mTheList = new List<AtlantisLocSettingItem>();
            foreach(AtlantisLocSettingItem item in lFromList)
            {
                mTheList.Add(new AtlantisLocSettingItem(item));
            }

            mCurIdx = aFrom.mCurIdx;
            mDescription = aFrom.mDescription;
            mIslandSize = aFrom.mIslandSize;
        }

        

        /// <summary>
        /// This adds an item to our "list" search etc.
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(AtlantisLocSettingItem item)
        {
            // The item is copied, so the caller's later edits do not affect the stored entry. A
            // null item throws.
            AtlantisLocSettingItem newItem = new AtlantisLocSettingItem(item);

            mTheList.Add(newItem);
        }

        public int GetCount()
        {
            return mTheList.Count;
        }


        public AtlantisLocSettingItem GetItem(int idx)
        {
            if (idx < 0 || idx >= mTheList.Count)
            {
                return null;
            }

            // This returns the stored item itself, so changes made to it change the list.
            return mTheList[idx];
        }

        /// <summary>
        /// This will remove the item at the input index position
        /// </summary>
        /// <param name="aIdx"></param>
        /// <returns>True if the remove worked</returns>
        public bool RemoveAt(int aIdx)
        {
            if (aIdx < 0 || aIdx >= mTheList.Count)
            {
                return false;
            }
            else
            {
                // Every later item moves down by one index.
                mTheList.RemoveAt(aIdx);
                return true;
            }
        }

        /// <summary>
        /// This returns an enumerator so this class can be treated as a "list".
        /// No "setXXX" method is provided, so access is readonly - "Add" does not work.
        /// </summary>
        /// <returns>This returns an enumeration of the mTheList to the caller.</returns>
        public IEnumerator GetEnumerator()
        {
            // The class does not implement IEnumerable. foreach still works through this public
            // method, but each element arrives as object and must be cast to
            // AtlantisLocSettingItem.
            foreach (Object o in mTheList)
            {
                yield return o;
            }
        }
        
        /// <summary>
        /// This Finds the input quadrant and returns the index that the quadrant was found at.
        /// </summary>
        /// <param name="aValue">This is what is sought out</param>
        /// <returns></returns>
        public int FindQuadrant(Utility.Quadrant aValue)
        {
            // This returns the first match in list order. With duplicate quadrants, as BuildSample
            // produces, the result is always the lowest index.
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].QuadrantValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public AtlantisLocSettingItem GetQuadrant(Utility.Quadrant aValue)
        {
            foreach (AtlantisLocSettingItem item in mTheList)
            {
                if (item.QuadrantValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// This Finds the input Industry and returns the index that the Industry was found at.
        /// </summary>
        /// <param name="aValue">This is what is sought out</param>
        /// <returns></returns>
        public int FindIndustry(string aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                // String == is an ordinal, case-sensitive comparison. A null aValue matches items
                // whose value is null, such as SubTypeValue on default-built items.
                if (mTheList[i].IndustryValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public AtlantisLocSettingItem GetIndustry(string aValue)
        {
            foreach (AtlantisLocSettingItem item in mTheList)
            {
                if (item.IndustryValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// This Finds the input Level and returns the index that the Level was found at.
        /// </summary>
        /// <param name="aValue">This is what is sought out</param>
        /// <returns></returns>
        public int FindLevel(int aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].LevelValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public AtlantisLocSettingItem GetLevel(int aValue)
        {
            foreach (AtlantisLocSettingItem item in mTheList)
            {
                if (item.LevelValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// This Finds the input SubType and returns the index that the SubType was found at.
        /// </summary>
        /// <param name="aValue">This is what is sought out</param>
        /// <returns></returns>
        public int FindSubType(string aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].SubTypeValue == aValue)
                {
                    return i;
                }
            }

            return -1;
        }

        public AtlantisLocSettingItem GetSubType(string aValue)
        {
            foreach (AtlantisLocSettingItem item in mTheList)
            {
                if (item.SubTypeValue == aValue)
                {
                    return item;
                }
            }

            return null;
        }

        public AtlantisLocSettingItem GetCurrentItem()
        {
            if (mCurIdx < 0 || mCurIdx >= mTheList.Count)
            {
                return null;
            }

            return mTheList[mCurIdx];

        }

        /// <summary>
        /// Convert this to a string, but handling the case of aValue being null.
        /// </summary>
        /// <param name="aValue"></param>
        /// <returns></returns>
        public static string ToStringP(AtlantisLocSettingList aValue)
        {
            if (aValue == null)
            {
                return "null";
            }
            return aValue.ToString();
        }

        /// <summary>
        /// Used to debug in the debugger visualizer.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")")
                + ", mCurIdx=" + mCurIdx.ToString() + ", mDescription='" + mDescription + "', mIslandSize=" + mIslandSize.ToString()
                 ;
        }

        /// <summary>
        /// This is a helper method to log my members.
        /// </summary>
        /// <param name="aLevel"></param>
        /// <returns></returns>
        public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string ls = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, ls);
        }

        public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            if (!WpfGameLib.IdLibrary.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }

            System.Text.StringBuilder s = new StringBuilder();

            // NONE gives only the header line. The items, description and island size are not
            // logged.
            if (aDepth == LogDocDepth.NONE)
            {
                s.Append(aIndent + aHeader 
                    + " AtlantisLocSettingList. CurIdx=" + mCurIdx.ToString()
                    + ", item count=" + mTheList.Count.ToString() 
                    + ":");
                return s.ToString();
            }


            s.AppendLine();
            s.AppendLine(aIndent + aHeader 
                + " AtlantisLocSettingList. CurIdx=" + mCurIdx.ToString()
                + ", item count=" + mTheList.Count.ToString() 
                + " (" 
                + aDepth.ToString() + "):");
            for (int i = 0; i < mTheList.Count; i++)
            {

                string ts;
                // Each item is logged one depth shallower than the list: MAXIMUM stays MAXIMUM,
                // MEDIUM becomes MINIMUM, and MINIMUM becomes NONE. Any other depth logs "unknown"
                // for every item. At a list depth of "", item 0 gets indent "    " and header
                // "[0]:".
                switch (aDepth)
                {
                    case (LogDocDepth.MAXIMUM):
                        ts = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
                        break;
                    case (LogDocDepth.MEDIUM):
                        ts = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.MINIMUM);
                        break;
                    case (LogDocDepth.MINIMUM):
                        ts = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:",  LogDocDepth.NONE);
                        break;
                    default:
                        ts = "unknown";
                        break;
                }
                // Item text at MINIMUM or MAXIMUM already ends in a newline, so AppendLine leaves
                // a blank line after each item.
                s.AppendLine(ts);

            }
            s.AppendLine(aIndent + "        mDescription='" + mDescription
                    + "', mIslandSize=" + mIslandSize.ToString()
                    + "")
                ;

            s.Append(aIndent + "    End of AtlantisLocSettingList");

            return s.ToString();
        }

        /// <summary>
        /// This will convert information in this to an XML string and return the XML string.
        /// </summary>
        /// <returns></returns>
        public string ToXML()
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(AtlantisLocSettingList));
                using (StringWriter sw = new Utf8StringWriter())
                {
                    xs.Serialize(sw, this);
                    return sw.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }

        /// <summary>
        /// This will initialize this instance with the input string xml, assuming that it is XML formatted, and contains GalaxyGeometry format.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public AtlantisLocSettingList FromXML(string xml)
        {
            AtlantisLocSettingList instance = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(AtlantisLocSettingList));
                    // The default constructor and Reset run first, so elements missing from the
                    // XML keep their Reset values.
                    instance = (AtlantisLocSettingList)xs.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }

            return instance;
        }

        /// <summary>
        /// This will write the current member varibles to the input fileName
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool WriteFile(string fileName)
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
        /// This will load the member variables with the code in the input file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool ReadFile(string fileName)
        {
            try
            {
                using StreamReader sr = new StreamReader(fileName);

                string s = sr.ReadToEnd();
                
                sr.Close();

                // An empty file gives null. Set(null) then throws before this list changes, and
                // ReadFile returns false.
                AtlantisLocSettingList item = FromXML(s);

                Set(item);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Allows user to test the functionality of this object.
        /// Uses pairs of Write and Read calls to verify that the 
        /// Write worked.
        /// </summary>
        /// <returns>True if everything worked</returns>
        public static bool Tester()
        {
            // This is the same file name the item Tester uses, so running both testers overwrites
            // each other's output.
            string FILENAME = "testAtlantisLocSetting.xml";

            AtlantisLocSettingItem item1;
            AtlantisLocSettingItem item2;
            AtlantisLocSettingItem item3;
            AtlantisLocSettingList list0;
            AtlantisLocSettingList list2;
            int idx;

            try
            { 
                logger.Info("");
                // CurIdx starts at 2 while the list is empty, so GetCurrentItem returns null until
                // a third item exists.
                list0 = new AtlantisLocSettingList(new List<AtlantisLocSettingItem>(), 2, "bbb", 2);
                item1 = AtlantisLocSettingItem.BuildSample(1);
                list0.AddItem(item1);
                logger.Info("Tester:2: 1 item list string=[" + list0.ToString() + "]");
                list2 = new AtlantisLocSettingList(list0);
                item2 = AtlantisLocSettingItem.BuildSample(2);
                list2.AddItem(item2);
                item3 = AtlantisLocSettingItem.BuildSample(3);
                list2.AddItem(item3);                
                list2.Logit(NLog.LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.MAXIMUM);

            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            try
            {
                list2.Logit(NLog.LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.MAXIMUM);

                idx = list2.FindQuadrant(Quadrant.NORTHWEST);
                if (idx >= 0)
                {
                    logger.Info("Tester: FindQuadrant(unused) succeeded, returning false");
                    return false;
                }

                idx = list2.FindQuadrant(list2[0].QuadrantValue);
                if (idx < 0)
                {
                    logger.Info("Tester:5: FindQuadrant(list2[0].QuadrantValue) failed, returning false");
                    return false;
                }

                if (!list2.RemoveAt(idx))
                {
                    logger.Info("Tester:6: list2.RemoveAt(" + idx.ToString() + ") failed, returning false");
                    return false;
                }

                list2.Logit(NLog.LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.NONE);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }


            try
            {
                if (!list2.WriteFile(FILENAME))
                {
                    logger.Info("Tester:7: list2 WriteFile(" + FILENAME + ") failed, returning false");
                    return false;
                }

                // On success, list0's earlier contents are replaced by the contents of list2.
                if (!list0.ReadFile(FILENAME))
                {
                    logger.Info("Tester:8: ReadFile(" + FILENAME + ") failed, returning false");
                    return false;
                }
                list0.Logit(NLog.LogLevel.Info, "", "Tester:9: Read " + FILENAME + ":", LogDocDepth.MAXIMUM);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }

            // mall done!
            return true;
        }

        /// <summary>
        /// This is a utility function to build sample for test and debug.
        /// This is exposed at the class level, since a test fixture in another assembly might want to build
        /// these things for debugging purposes.
        /// </summary>
        /// <param name="aValue"></param>
        /// <returns></returns>
        public static AtlantisLocSettingList BuildSample(int aValue)
        {
            AtlantisLocSettingItem item;
            // The sample gets CurIdx 1, description "aaa", island size 1, and three copies of the
            // same item, so every Find method returns index 0 on it.
            AtlantisLocSettingList list0 = new AtlantisLocSettingList(new List<AtlantisLocSettingItem>(), 1, "aaa", 1);

            if (aValue == 1 || aValue == 2 || aValue == 3)
            {
                item = AtlantisLocSettingItem.BuildSample(aValue);
                list0.AddItem(item);

                item = AtlantisLocSettingItem.BuildSample(aValue);
                list0.AddItem(item);

                item = AtlantisLocSettingItem.BuildSample(aValue);
                list0.AddItem(item);
            }
            else
            {
                item = AtlantisLocSettingItem.BuildSample(-1);
                list0.AddItem(item);

                item = AtlantisLocSettingItem.BuildSample(-1);
                list0.AddItem(item);

                item = AtlantisLocSettingItem.BuildSample(-1);
                list0.AddItem(item);                
            }

            return list0;
        }

        /// <summary>
        /// This asks each item of the list to update itself to its hard coded sample values.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");
            // Each item's quadrant becomes EAST. The loop stops at the first item that returns
            // false, leaving later items unchanged.
            foreach (AtlantisLocSettingItem item in this.mTheList)
            {
                if (!item.UpdateSample())
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// This returns -1 if nothing found, else returns the index of the found term.
        /// </summary>
        /// <param name="aIndustry"></param>
        /// <param name="aQuadrant"></param>
        /// <param name="aLevel"></param>
        /// <returns></returns>
        public int FindIndustryQuad(string aIndustry, Utility.Quadrant aQuadrant, int aLevel)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                AtlantisLocSettingItem item = mTheList[i];
                // All three must match. Command, SubType and Setting are not compared, so entries
                // that differ only in those fields cannot be told apart here.
                if ((item.IndustryValue == aIndustry) 
                    && (item.QuadrantValue == aQuadrant)
                    && (item.LevelValue == aLevel))
                {
                    return i;
                }

            }
            return -1;
        }


    }

}
