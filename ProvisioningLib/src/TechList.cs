/*
 * Keeps an ordered list of TechItem entries, plus a current index and a header string, and
 * supports lookups, logging, XML persistence and weighted random selection of techs. The
 * constructors, Set and AddItem build new TechItem objects from what they are given rather than
 * storing the caller's objects, though the indexer setter stores its value directly. WriteFile and
 * ReadFile round-trip the list through ToXML and FromXML, and ReadFile replaces this list's
 * contents through Set. For AI choices, GetAllIntroOrProd filters the list,
 * GetRandomOfAvailableInCategory picks one name with odds in proportion to cost, and
 * GetChosenTechs drops unsuitable specialists, limits the count and ranks the rest with
 * SortByWeight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml.Serialization;

using NLog;
using NLog.Config;
using NLog.Targets;

using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
	/// <summary>
	/// Also serialized through XmlSerializer, which writes the public read/write properties
	/// TheListValue, CurIdxValue and HeaderValue and builds instances through the parameterless
	/// constructor.
	/// </summary>
	[Serializable]
	public class TechList
    {
        /// <summary>
        /// Pairs a tech with a computed sort weight so that SortByWeight can order techs without
        /// changing TechItem itself.
        /// </summary>
        public class WeightSortItem
        {
            public TechItem Item { get; set; }
            public int Weight { get; set; }


        }

        /// <summary>
        /// Chooses the weighting formula in SortByWeight; NONE and any value not listed fall to
        /// that method's purely random branch.
        /// </summary>
        public enum WeightSortType
        {
            NONE = 0,
            TECHLEVEL = 1,
            TROOP_TECHLEVEL = 2
        }

        /// <summary>
        /// Holds the full type name, ProvisioningLib.TechList, because typeof(...).ToString()
        /// includes the namespace.
        /// </summary>
        public static string CLASS_NAME = typeof(TechList).ToString();
        static Logger logger = LogManager.GetCurrentClassLogger();
        
		#region Member Data
		/// <summary>
		/// Owned by this instance; every member except the TheListValue setter and the indexer
		/// setter fills it with new TechItem objects.
		/// </summary>
		List<TechItem>   mTheList;		///< The list of tech items
        /// <summary>
        /// Index into mTheList naming the current item, with -1 after Reset meaning none; it is
        /// never checked when set, so GetCurrentItem does the bounds check.
        /// </summary>
        int             mCurIdx;		///< Current index
        string          mHeader;		///< Header
		#endregion Member Data

		#region Member Data Access
		/// <summary>
		/// Gets/Sets the list
		/// </summary>
		public List<TechItem>   TheListValue { set { mTheList = value; } get { return mTheList; } }

		/// <summary>
		/// Gets/Sets the current index
		/// </summary>
        public int              CurIdxValue { set { mCurIdx = value; } get { return mCurIdx; } }

		/// <summary>
		/// Gets/Sets the header
		/// </summary>
        public string           HeaderValue { set { mHeader = value; } get { return mHeader; } }
        #endregion Member Data Access

        #region Indexing Operator
        /// <summary>
        /// Indexing operator
        /// </summary>
        [XmlIgnore]
        public TechItem this[int index]
        {
            get
            {
				// An out-of-range read gives null instead of the ArgumentOutOfRangeException that
				// List would throw.
				if (index<0 || index>=mTheList.Count)
				{
					return null;
				}

                return mTheList[index];
            }
            set
            {
				// An out-of-range write is dropped silently, and an in-range write stores the
				// given object itself rather than a copy.
				if (index<0 || index>=mTheList.Count)
				{
					return;
				}

                mTheList[index] = value;
            }
        }
        #endregion Indexing Operator

        #region Constructors
        /// <summary>
        /// Constructor 0
        /// </summary>
        public TechList()
        {
			// Reset gives an empty list, so every method can use mTheList.Count without a null
			// check.
			Reset();
        }

        /// <summary>
        /// Constructor 1
        /// </summary>
        public TechList(List<TechItem> aTheList, int aCurIdx, string aHeader)
        {
            Set(aTheList, aCurIdx, aHeader);
        }

        /// <summary>
        /// Constructor 2
        /// </summary>
        public TechList(TechList aItem)
        {
			Set(aItem);
        }
        #endregion Constructors

        public void Reset()
        {
            mTheList = new List<TechItem>();
			mCurIdx = (-1);
			mHeader = "unused";
        }

        /// <summary>
        /// The passed list is not kept; each of its items is rebuilt as a new TechItem, so a null
        /// aTheList throws at the foreach.
        /// </summary>
        public void Set(List<TechItem> aTheList, int aCurIdx, string aHeader)
        {
            mTheList = new List<TechItem>();
            foreach (TechItem item in aTheList)
            {
                mTheList.Add(new TechItem(item));
            }

            mCurIdx = aCurIdx;
            mHeader = aHeader;
        }

        /// <summary>
        /// Copy to this from Parameter
        /// </summary>
        /// <param name="aFrom">The source TechList</param>
        public void Set(TechList aFrom)
        {
            // Reads the private field of the source directly; a null aFrom throws here, which
            // ReadFile relies on to report a failed parse as false.
            List<TechItem> lFromList = aFrom.mTheList;
            mTheList = new List<TechItem>();
			foreach (TechItem item in lFromList)
			{
				mTheList.Add(new TechItem(item));
			}

			mCurIdx = aFrom.mCurIdx;

			mHeader = aFrom.mHeader;
        }


		public void AddItem(TechItem item)
		{
            // Adds to the end, so the new item's index is the old GetCount().
            TechItem cp = new TechItem(item);	// never share the reference itself
			mTheList.Add(cp);
		}

		public int GetCount()
		{
			return mTheList.Count;
		}

		/// <summary>
		/// Same bounds rule as the indexer getter: null for any index outside 0 to Count-1.
		/// </summary>
		public TechItem GetItem(int idx)
		{
			if (idx < 0 || idx >= mTheList.Count)
			{
				return null;
			}

			return mTheList[idx];
		}

        /// <summary>
        /// Later items shift down one place, and mCurIdx is not adjusted, so it may then name a
        /// different item or lie past the end.
        /// </summary>
        public bool RemoveAt(int aIdx)
        {
            if (aIdx < 0 || aIdx >= mTheList.Count)
            {
                return false;	// could not remove
            }

            mTheList.RemoveAt(aIdx);
            return true;	// removed OK
        }
        

		/// <summary>
		/// Used in foreach control statement
		/// </summary>
		public IEnumerator GetEnumerator()
		{
            // Yields the stored objects themselves, not copies; adding or removing items during
            // the loop makes the List enumerator throw InvalidOperationException.
            foreach (TechItem item in mTheList)
            {
                yield return item;
            }
		}

        /// <summary>
        /// Linear scan returning the index of the first exact, case-sensitive name match, so
        /// duplicates after it are never found.
        /// </summary>
        public int FindName(string aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].NameValue == aValue)
                {
                    return ii;
                }
            }

            return (-1);    // didn't find item
        }

        /// <summary>
        /// Same first-match scan as FindName, but it returns the stored item instead of its index.
        /// </summary>
        public TechItem GetName(string aValue)
        {
            foreach (TechItem item in mTheList)
            {
                if (item.NameValue == aValue)
                {
                    return item;
                }
            }

            return null;    // didn't find item
        }


        /// <summary>
        /// First-match index by TypeValue, or -1.
        /// </summary>
        public int FindType(string aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].TypeValue == aValue)
                {
                    return ii;
                }
            }

            return (-1);    // didn't find item
        }

        public TechItem GetType(string aValue)
        {
            foreach (TechItem item in mTheList)
            {
                if (item.TypeValue == aValue)
                {
                    return item;
                }
            }

            return null;    // didn't find item
        }
        

        /// <summary>
        /// First-match index by exact CostValue, or -1.
        /// </summary>
        public int FindCost(int aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].CostValue == aValue)
                {
                    return ii;
                }
            }

            return (-1);    // didn't find item
        }

        public TechItem GetCost(int aValue)
        {
            foreach (TechItem item in mTheList)
            {
                if (item.CostValue == aValue)
                {
                    return item;
                }
            }

            return null;    // didn't find item
        }


        /// <summary>
        /// Gives null both when no item has been chosen (-1) and when mCurIdx has gone stale after
        /// a removal.
        /// </summary>
        public TechItem GetCurrentItem()
        {
            if (mCurIdx<0 || mCurIdx>= mTheList.Count)
            {
                return null;
            }

            return mTheList[mCurIdx];
        }

		/// <summary>
        /// static ToStringP for TechList
		/// </summary>
		/// <returns>String for aValue</returns>
		public static string ToStringP(TechList aValue)
		{
			if (aValue == null)
			{
				return "null";
			}
			else
			{
				return aValue.ToString();
			}
		}

        /// <summary>
        /// member ToString for TechList
        /// </summary>
        public override string ToString()
        {
            // Gives only the item count, not the items; for example a list of three with index 1
            // and header aaa prints mTheList= (Cnt=3), mCurIdx=1, mHeader='aaa'.
            return  "mTheList= "+
                    (mTheList == null ?  "null" : "(Cnt=" + mTheList.Count.ToString() + ")")+
                    ", mCurIdx=" + mCurIdx.ToString() + ", mHeader='" + mHeader + "'"; 
                    
        }

        /// <summary>
        /// Builds the text first, so when the level check fails an empty string is logged at that
        /// level.
        /// </summary>
        public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string details = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, details);
        }

        /// <summary>
		/// Returns a string representation for this object.
		/// </summary>
		/// <returns>A string representation for this object.</returns>
		public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            // When WithinLoggerLevel(logger, aLevel) is false, no text is built at all, which
            // avoids walking every item.
            if (!WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();

			// SUMMARY_ONLY gives one line with the index and count and no items and no trailing
			// header line.
			if (aDepth == LogDocDepth.SUMMARY_ONLY)
			{
				sb.Append(aIndent + aHeader + " TechList. CurIdx=" + mCurIdx.ToString() + ", item count=" + mTheList.Count.ToString() + ":");
				return sb.ToString();
			}

			sb.AppendLine();
			sb.AppendLine(aIndent + aHeader + " TechList. CurIdx=" + mCurIdx.ToString() + ", item count=" + mTheList.Count.ToString() + " (" + aDepth.ToString() + "):");

			for (int ii = 0; ii < mTheList.Count; ii++)
			{
                string strThis;
				// The depth given to each child is mapped, not passed through:
				// HEADER_CHILDREN_SUMMARY passes itself, NORMAL passes LONG and LONG passes
				// SUMMARY_ONLY; any other depth writes "unknown" for each item.
				switch (aDepth)
                {
					case LogDocDepth.HEADER_CHILDREN_SUMMARY:
						// Children are indented four more spaces and labelled by position, for
						// example "[0]:".
						strThis = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" +ii.ToString()+ "]:", aDepth);
						break;
					case LogDocDepth.NORMAL:
						strThis = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" +ii.ToString()+ "]:", LogDocDepth.LONG);
						break;
					case LogDocDepth.LONG:
						strThis = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" +ii.ToString()+ "]:", LogDocDepth.SUMMARY_ONLY);
						break;
					default:
						strThis = "unknown";
						break;
				}

                sb.AppendLine(strThis);
			}

            sb.AppendLine(aIndent + "        mHeader='" + mHeader + "'");

			sb.Append(aIndent+"    End of TechList");

            return sb.ToString();
        }


        /// <summary>
        /// Serialization errors are logged and rethrown wrapped in a new Exception whose message is
        /// "ToXML", with the cause as its inner exception.
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(TechList));
                using (var sww = new Utf8StringWriter())
                {
                    xmlSerializer.Serialize(sww, this);
                    string strOut = sww.ToString();      // Your XML

                    return (strOut);
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");

                throw new Exception("ToXML", ex);
            }
        }


        /// <summary>
        /// Does not read or change this instance; it returns a new list, or null when xml is null
        /// or empty, and parse errors are logged and rethrown wrapped as "FromXML".
        /// </summary>
        public TechList FromXML(string xml)
        {
            TechList retList = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(TechList));
                    StringReader sr = new StringReader(xml);
                    retList = (TechList)xs.Deserialize(sr);
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");

                    throw new Exception("FromXML", ex);
                }
            }

            return retList;
        }

        /// <summary>
        /// Any failure, including an exception from ToXML, is logged at Info level and reported as
        /// false; a file that already exists is overwritten.
        /// </summary>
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
                return (false);     // failed during write
            }

            return (true);    // successfully wrote the file
        }

        /// <summary>
        /// An empty file makes FromXML return null, and Set(null) then throws, so that case also
        /// ends as false with this list left unchanged.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            try
            {
                using StreamReader sr = new StreamReader(fileName);
                string strxml = sr.ReadToEnd();
                sr.Close();

                TechList newList = FromXML(strxml);
                // Copies the parsed list into this instance, replacing its items, current index
                // and header.
                Set(newList);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return (false);     // failed during read
            }

            return (true);    // successfully read the file
        }

        /// <summary>
        /// Builds list1 with one sample item, copies it into list2 and adds two more, checks
        /// FindName for a missing and a present name, removes one item, then writes list2 to
        /// testTech.xml in the working directory and reads it back into list1.
        /// </summary>
        public static bool Tester()
        {
            string testFile = "testTech.xml";
            TechList list1;
            TechList list2;

            try
            {
                logger.Info("");

                // Index 2 is stored even though the list is empty, as the constructor does no
                // bounds check.
                list1 = new TechList(new List<TechItem>(), 2, "bbb");

                TechItem item1;
                item1 = TechItem.BuildSample(1);
                list1.AddItem(item1);

                logger.Info("Tester:2: 1 item list string=[" + list1.ToString() + "]");


                list2 = new TechList(list1);

                TechItem item2;
                item2 = TechItem.BuildSample(2);
                list2.AddItem(item2);

                TechItem item3;
                item3 = TechItem.BuildSample(3);
                list2.AddItem(item3);

				list2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.HEADER_CHILDREN_SUMMARY);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);

                return (false);
            }

            // test section
            try
            {
				list2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.HEADER_CHILDREN_SUMMARY);

                int idx;

                // "unused" is a value not expected in list2, fail if found
                idx = list2.FindName("unused");
                if (idx >=0)
                {
                    logger.Info("Tester: FindName(unused) succeeded, returning false");
                    return (false);
                }

                // find a valid string, so that the FindName() succeeds
                idx = list2.FindName(list2[0].NameValue);
                if (idx < 0)
                {
                    logger.Info("Tester:5: FindName(list2[0].NameValue) failed, returning false");
                    return (false);
                }

                if (!list2.RemoveAt(idx))
                {
                    logger.Info("Tester:6: list2.RemoveAt(" + idx.ToString() + ") failed, returning false");
                    return (false);
                }

				list2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.SUMMARY_ONLY);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);

                return (false);
            }

            try
            {
                if (!list2.WriteFile(testFile))
                {
                    logger.Info("Tester:7: list2 WriteFile("+testFile+") failed, returning false");
                    return (false);
                }

                // Reading back overwrites list1's single item with list2's two remaining items,
                // its index 2 and header bbb.
                if (!list1.ReadFile(testFile))
                {
                    logger.Info("Tester:8: ReadFile("+testFile+") failed, returning false");
                    return (false);
                }

				list1.Logit(LogLevel.Info, "", "Tester:9: Read " + testFile + ":", LogDocDepth.HEADER_CHILDREN_SUMMARY);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Builds a 3 item list from TechItem sample 1, 2 or 3, otherwise from sample -1
        /// </summary>
        public static TechList BuildSample(int aValue)
        {
            TechItem item;
            // Each sample list gets current index 1 and header "aaa".
            TechList list = new TechList(new List<TechItem>(), 1, "aaa");
            // Each branch adds three items built from the same sample number; 1, 2 and 3 are used
            // as given, and any other value, 0 included, uses sample -1.
            if (aValue==1 || aValue==2 || aValue==3)
            {
                item = TechItem.BuildSample(aValue);
                list.AddItem(item);

                item = TechItem.BuildSample(aValue);
                list.AddItem(item);

                item = TechItem.BuildSample(aValue);
                list.AddItem(item);
            }
            else
            {
                // -1 and anything else uses the default sample item
                item = TechItem.BuildSample(-1);
                list.AddItem(item);

                item = TechItem.BuildSample(-1);
                list.AddItem(item);

                item = TechItem.BuildSample(-1);
                list.AddItem(item);
            }

            return (list);
        }
        /// <summary>
        /// Items are updated in order and the method stops at the first failure, so earlier items
        /// stay updated when it returns false.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");

            foreach (TechItem item in mTheList)
            {
                if (!item.UpdateSample())
                {
                    return (false); // failed somewhere
                }
            }

            return (true);
        }        

        /// <summary>
        /// Called by AI to give it a randomly chosen tech, weighted by cost
        /// </summary>
        public string GetRandomOfAvailableInCategory(string aCategory)
        {
            int totCost = 0;

            // Passing a null category considers all intro-or-production techs, as
            // GetAllIntroOrProd skips the category filter for null.
            List<TechItem> availTechs = GetAllIntroOrProd(aCategory);

            // if none available, return null
            if (availTechs.Count < 1)
            {
                return (null);
            }

            // add up all the costs
            foreach (TechItem item in availTechs)
            {
                totCost += item.CostValue;
            }

            // Cost-weighted pick: for costs 3, 5 and 2 the total is 10; a draw of 6 fails 6<3,
            // becomes 3, then passes 3<5, so the second tech wins, and each tech's chance is its
            // cost out of 10.
            int rnd = Utility.rnd.Next(totCost);
            foreach (TechItem item in availTechs)
            {
                if (rnd < item.CostValue)
                {
                    // found our match
                    return (item.NameValue);
                }
                else
                {
                    // subtract from rnd, and try again
                    rnd -= item.CostValue;
                }
            }

            // not supposed to get here, but if we do, return the 1st one
            return (availTechs[0].NameValue);
        }

        /// <summary>
        /// Returns a new list of new TechItem objects ordered by descending weight; aList itself is
        /// neither reordered nor changed.
        /// </summary>
        public static List<TechItem> SortByWeight(List<TechItem> aList, WeightSortType aSortType)
        {
            // add another class with a Weight, sort by Weight, create a new TechList in that sorted order and return to be used instead of the sorted TechList
            System.Collections.Generic.List<WeightSortItem> distWeightList = new List<WeightSortItem>();

            for (int ii = 0; ii < aList.Count; ii++)
            {
                WeightSortItem sortItem = null;

                TechItem item = aList[ii];

                switch (aSortType)
                {
                    case WeightSortType.TECHLEVEL:
                        sortItem = new WeightSortItem()
                        {
                            Item = item,
                            Weight = Utility.rnd.Next(20) + (item.CostValue * 2)
                        };

                        if (sortItem.Item.IsLevel(4))
                        {
                            // the top level techs (level 4)
                            sortItem.Weight -= 8;
                        }

                        break;

                    case WeightSortType.TROOP_TECHLEVEL:
                        sortItem = new WeightSortItem()
                        {
                            Item = item,
                            Weight = Utility.rnd.Next(20) + (item.CostValue * 2)
                        };

                        if (sortItem.Item.IsLevel(4))
                        {
                            // the top level techs (level 4)
                            sortItem.Weight -= 8;
                        }

                        // In TROOP_TECHLEVEL, troop and transport techs get another cost*2, so a
                        // cost-5 troop tech that is not level 4 weighs 20 to 39.
                        if (CommodityItem.CatFromName(item.NameValue) == CommodityItem.COMMOD_TROOP_CAT || CommodityItem.CatFromName(item.NameValue) == CommodityItem.COMMOD_TRANS_CAT)
                        {
                            // Specifically favor troop and transport tech techs
                            sortItem.Weight += (item.CostValue * 2);
                        }

                        break;

                    default:
                        sortItem = new WeightSortItem()
                        {
                            Item = item,
                            Weight = Utility.rnd.Next(20) // all others or none, just be random
                        };
                        break;
                }

                distWeightList.Add(sortItem);
            }

            // now sort
            distWeightList.Sort(delegate (WeightSortItem a, WeightSortItem b)
            {
                // Subtracting a from b sorts higher weights first; List.Sort is not stable, so the
                // order of equal weights is not fixed.
                return (b.Weight - a.Weight);
            }
            );

            // move the TechItems into a new list
            List<TechItem> sortedList = new List<TechItem>();
            for (int ii = 0; ii < distWeightList.Count; ii++)
            {
                sortedList.Add(new TechItem(distWeightList[ii].Item));
            }

            return (sortedList);
        }


        /// <summary>
        /// Get a list of all IsIntroOrProd() items, optionally filtered by aCategory
        /// </summary>
        public List<TechItem> GetAllIntroOrProd(string aCategory)
        {
            List<TechItem> ret = new List<TechItem>();

            foreach (TechItem tech in mTheList)
            {
                // When a category is given, a tech is skipped unless CommodityItem.CatFromName of
                // its name equals it exactly.
                if (aCategory != null && CommodityItem.CatFromName(tech.NameValue) != aCategory)
                {
                    continue;   // inappropriate category
                }

                if (tech.IsIntroOrProd())
                {
                    // Adds the stored objects themselves, so callers that change these items
                    // change this list's items.
                    ret.Add(tech);
                }
            }

            return (ret);
        }

        internal bool IsIntroOrProd(string aName)
        {
            // A name that is not in the list makes GetName return null, so this call then throws
            // NullReferenceException.
            return (GetName(aName).IsIntroOrProd());
        }

        public List<string> GetChosenTechs(bool aApplyMax)
        {
            List<TechItem> techs = GetAllIntroOrProd(null);

            // first remove the specialist techs that are not appropriate for the scenario specialist
            int ii;
            Unit.UnitType specialist = Unit.GetScenarioSpecialist();
            // Walks backwards so that RemoveAt does not shift items that are still to be checked.
            for (ii = techs.Count - 1; ii>=0;--ii)
            {
                Unit.UnitType ut = Unit.GetUnitTypeFromCategory(CommodityItem.CatFromName(techs[ii].NameValue));
                // Only specialist unit types are filtered; a specialist is kept only when
                // Unit.IsValidSpecialist accepts it for the scenario's specialist.
                if (Unit.IsSpecialist(ut) && !Unit.IsValidSpecialist(ut, specialist))
                {
                    // then this is a specialist that is not our chosen specialist and should not be in our chosen techs
                    techs.RemoveAt(ii);
                }
            }

            // then limit the count
            int numTechChosen = techs.Count;
            if (aApplyMax)
            {
                // With aApplyMax the count is half the remaining techs, rounded up, capped at 8:
                // five techs give 3, twenty give 10 and then 8, and none gives 0.
                numTechChosen = (techs.Count + 1) / 2;
                const int MAX_RANDOM_TECHS = 8;
                if (numTechChosen > MAX_RANDOM_TECHS)
                {
                    numTechChosen = MAX_RANDOM_TECHS;
                }
            }


            // favor Troop and Trans techs, at the expense of some others
            List<TechItem> myWeightTechs = TechList.SortByWeight(techs, WeightSortType.TROOP_TECHLEVEL);
            List<string> ret = new List<string>();

            for (ii = 0; ii < numTechChosen; ++ii)
            {
                ret.Add(myWeightTechs[ii].NameValue);
            }

            return (ret);
        }
    }
}
