/*
 * GameAttributeList wraps a List of GameAttributeItem together with a current index, mCurIdx. The
 * Set overloads and AddItem store copies made with the item copy constructor, so the list owns
 * what it holds. The indexer, GetItem, the Get* lookups and the enumerator hand out references to
 * the stored items, so changes made through them do change the list. The Find and Get lookups scan
 * the list from the front and stop at the first match. BuildSample and Tester build their sample
 * lists from GameAttributeItem.BuildSample, and the partial IO file serializes the list through
 * its public properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using NLog;

using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
	[Serializable]
	public partial class GameAttributeList
	{
        #region Fields

        public static string CLASS_NAME = typeof(GameAttributeList).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reset and both Set overloads leave a new, non-null list here; the TheListValue setter
        /// stores whatever reference it is given, without copying it.
        /// </summary>
        private List<GameAttributeItem> mTheList;
		/// <summary>
		/// -1 means no current item. The index is never checked when it is set, only when
		/// GetCurrentItem reads it, so it may point past the end.
		/// </summary>
		private int mCurIdx = -1;

        #endregion // Fields

        #region PublicProperties

        public List<GameAttributeItem> TheListValue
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
        /// An out-of-range get returns null and an out-of-range set is silently ignored, so the
        /// indexer cannot append. The value is stored as given, not copied, unlike AddItem.
        /// </summary>
        [XmlIgnore]
        public GameAttributeItem this[int index]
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
                if (index < 0 || index >= mTheList.Count)
                {
                    return;
                }
                mTheList[index] = value;
            }
        }
        #endregion // PublicProperties

        #region Constructors
        public GameAttributeList()
        {
            Reset();
        }
        public GameAttributeList(List<GameAttributeItem> aTheList, int aCurIdx)
        {
            Set(aTheList, aCurIdx);
        }
        public GameAttributeList(GameAttributeList aItem)
        {
            Set(aItem);
        }
        public void Reset()
        {
            mTheList = new List<GameAttributeItem>();
            mCurIdx = -1;
        }
        /// <summary>
        /// Throws if aTheList is null or holds a null item, because each item goes through the copy
        /// constructor. aCurIdx is stored without any range check.
        /// </summary>
        public void Set(List<GameAttributeItem> aTheList, int aCurIdx)
        {
            mTheList = new List<GameAttributeItem>();
            foreach (GameAttributeItem fi in aTheList)
            {
                mTheList.Add(new GameAttributeItem(fi));
            }
            mCurIdx = aCurIdx;
        }
        /// <summary>
        /// aFrom and its list must be non-null. The items are copied, so later changes to aFrom do
        /// not reach this list.
        /// </summary>
        public void Set(GameAttributeList aFrom)
        {
            List<GameAttributeItem> lFromList = aFrom.mTheList;
            mTheList = new List<GameAttributeItem>();
            foreach (GameAttributeItem fi in lFromList)
            {
                mTheList.Add(new GameAttributeItem(fi));
            }
            mCurIdx = aFrom.mCurIdx;
        }
        #endregion Constructors

        #region ListAccess

        /// <summary>
        /// Add an item to the item list.
        /// This is the way to add items to the list because this
        /// routine does a deep copy of the item being added.
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(GameAttributeItem item)
        {
			// Once added, further edits to the caller's item do not reach the stored copy. A null
			// item throws inside the copy constructor.
			GameAttributeItem newItem = new GameAttributeItem(item);
            mTheList.Add(newItem);
        }

        /// <summary>
        /// Get number of items in the list
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            return mTheList.Count;
        }

        /// <summary>
        /// Get an item from the list by index idx.
        /// If idx is outside the list, return null.
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public GameAttributeItem GetItem(int idx)
        {
            // Unlike AddItem, this returns the stored object itself, so edits to it change the
            // list.
            if (idx < 0 || idx >= mTheList.Count)
            {
                return null;
            }
            return mTheList[idx];
        }

        /// <summary>
        /// Remove an item from the list.
        /// Return false and do nothing if the index is out of range.
        /// </summary>
        /// <param name="aIdx"></param>
        /// <returns></returns>
        public bool RemoveAt(int aIdx)
        {
            // mCurIdx is not adjusted. After removing an item at or before the current index, the
            // same index names the next item or runs past the end.
            if (aIdx < 0
                || aIdx >= mTheList.Count)
            {
                return false;
            }
            mTheList.RemoveAt(aIdx);
            return true;
        }

        /// <summary>
        /// A yield-based iterator that lets foreach walk the list object directly. It yields the
        /// stored references, and changing the list during the walk makes the underlying List
        /// enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (GameAttributeItem fi in mTheList)
            {
                yield return fi;
            }
        }

        #region FindGet

        /// <summary>
        /// Returns the index of the first match or -1, so duplicate ids after the first are never
        /// found. For ids 1, 2, 3, FindId(-1) gives -1.
        /// </summary>
        public int FindId(int aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].IdValue == aValue)
                {
                    return ii;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same first-match scan as FindId, but it returns the stored item itself, or null.
        /// </summary>
        public GameAttributeItem GetId(int aValue)
        {
            foreach (GameAttributeItem fi in mTheList)
            {
                if (fi.IdValue == aValue)
                {
                    return fi;
                }
            }
            return null;
        }
        /// <summary>
        /// String == compares by ordinal value and is case-sensitive; a null aValue matches only
        /// items whose short name is null.
        /// </summary>
        public int FindShortName(string aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].ShortNameValue == aValue)
                {
                    return ii;
                }
            }
            return -1;
        }

        public GameAttributeItem GetShortName(string aValue)
        {
            foreach (GameAttributeItem fi in mTheList)
            {
                if (fi.ShortNameValue == aValue)
                {
                    return fi;
                }
            }
            return null;
        }
        public int FindDescription(string aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].DescriptionValue == aValue)
                {
                    return ii;
                }
            }
            return -1;
        }

        public GameAttributeItem GetDescription(string aValue)
        {
            foreach (GameAttributeItem fi in mTheList)
            {
                if (fi.DescriptionValue == aValue)
                {
                    return fi;
                }
            }
            return null;
        }
        /// <summary>
        /// With only two possible keys, this returns the first item with that flag; the -1 result
        /// means no item has it.
        /// </summary>
        public int FindIsAdvantage(bool aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].IsAdvantageValue == aValue)
                {
                    return ii;
                }
            }
            return -1;
        }

        public GameAttributeItem GetIsAdvantage(bool aValue)
        {
            foreach (GameAttributeItem fi in mTheList)
            {
                if (fi.IsAdvantageValue == aValue)
                {
                    return fi;
                }
            }
            return null;
        }
        public int FindIsChosen(bool aValue)
        {
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                if (mTheList[ii].IsChosenValue == aValue)
                {
                    return ii;
                }
            }
            return -1;
        }

        public GameAttributeItem GetIsChosen(bool aValue)
        {
            foreach (GameAttributeItem fi in mTheList)
            {
                if (fi.IsChosenValue == aValue)
                {
                    return fi;
                }
            }
            return null;
        }
        #endregion // FindGet

        #region CurrentItemAccess
        /// <summary>
        /// Returns null both for -1 and for any index at or past the end, for example the 2 that
        /// Tester sets on a list with one item.
        /// </summary>
        public GameAttributeItem GetCurrentItem()
        {
            if (mCurIdx < 0
                || mCurIdx >= mTheList.Count)
            {
                return null;
            }
            return mTheList[mCurIdx];
        }

        #endregion // CurrentItemAccess
        #endregion // ListAccess

        #region PublicMethods

        public static string ToStringP(GameAttributeList aValue)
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
        /// Reports only the count and current index, not the items; for example "mTheList= (Cnt=3),
        /// mCurIdx=2".
        /// </summary>
        public override string ToString()
		{
            return "mTheList= "  + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count + ")") + ", mCurIdx=" + mCurIdx;
		}

        /// <summary>
        /// Traced: fil1 gets CurIdx 2 and item id 1; fil2 copies it and adds ids 2 and 3, so its
        /// ids are 1, 2, 3. FindId(1) gives 0, and removing it leaves ids 2, 3 with CurIdx still 2.
        /// Writing fil2 and reading into fil1 replaces fil1's single item with those two.
        /// </summary>
        public static bool Tester()
		{
			string fileName = "testGameAttribute.xml";
            GameAttributeItem gai1;
            GameAttributeItem gai2;
            GameAttributeItem gai3;
			GameAttributeList fil1;
			GameAttributeList fil2;
			try
			{
				logger.Info("");
				fil1 = new GameAttributeList(new List<GameAttributeItem>(), 2);
				gai1 = GameAttributeItem.BuildSample(1);
				fil1.AddItem(gai1);
				logger.Info("Tester:2: 1 item list string=[" + fil1.ToString() + "]");
				fil2 = new GameAttributeList(fil1);
				gai2 = GameAttributeItem.BuildSample(2);
				fil2.AddItem(gai2);
				gai3 = GameAttributeItem.BuildSample(3);
				fil2.AddItem(gai3);
				fil2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.ONELINE);
			}
			catch (Exception ex)
			{
				logger.Error("Tester: Build list section got ex: " + ex);
				return false;
			}
			try
			{
				fil2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.ONELINE);
				int idx = fil2.FindId(-1);
				if (idx >= 0)
				{
					logger.Info("Tester: FindId(-1) succeeded, returning false");
					return false;
				}
				idx = fil2.FindId(fil2[0].IdValue);
				if (idx < 0)
				{
					logger.Info("Tester:5: FindId(list2[0].IdValue) failed, returning false");
					return false;
				}
				if (!fil2.RemoveAt(idx))
				{
					logger.Info("Tester:6: list2.RemoveAt(" + idx + ") failed, returning false");
					return false;
				}
				// At LOGDOC_ONENESTED the list logs only its header line, with no items.
				fil2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.LOGDOC_ONENESTED);
			}
			catch (Exception ex)
			{
				logger.Error("Tester: Build list section got ex: " + ex);
				return false;
			}
			try
			{
				if (!fil2.WriteFile(fileName))
				{
					logger.Info("Tester:7: list2 WriteFile(" + fileName + ") failed, returning false");
					return false;
				}
				if (!fil1.ReadFile(fileName))
				{
					logger.Info("Tester:8: ReadFile(" + fileName + ") failed, returning false");
					return false;
				}
                fil1.Logit(LogLevel.Info, "", "Tester:9: Read " + fileName + ":", LogDocDepth.ONELINE);
			}
			catch (Exception ex)
			{
				logger.Error("Tester: Read/Write list section got ex: " + ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Build a sample GameAttributeList.
		/// </summary>
		/// <param name="aValue"></param>
		/// <returns></returns>
		public static GameAttributeList BuildSample(int aValue)
        {
            GameAttributeItem gai;
			// Every branch adds three identical copies, so all share one id and FindId always
			// returns 0. CurIdx is set to 1.
			GameAttributeList fil = new GameAttributeList(new List<GameAttributeItem>(), 1);
			if (aValue == 1
				 || aValue == 2
				 || aValue == 3)
			{
				gai = GameAttributeItem.BuildSample(aValue);
				fil.AddItem(gai);
				gai = GameAttributeItem.BuildSample(aValue);
				fil.AddItem(gai);
				gai = GameAttributeItem.BuildSample(aValue);
				fil.AddItem(gai);
			}
			else
			{
				gai = GameAttributeItem.BuildSample(-1);
                fil.AddItem(gai);
				gai = GameAttributeItem.BuildSample(-1);
				fil.AddItem(gai);
				gai = GameAttributeItem.BuildSample(-1);
				fil.AddItem(gai);
			}
			return fil;
        }

        /// <summary>
        /// Stops at the first item that reports false. Since the item version always returns true,
        /// every item's id becomes 2.
        /// </summary>
        public bool UpdateSample()
		{
            logger.Trace("UpdateSample:1:");
            foreach (GameAttributeItem mi in mTheList)
            {
                if (!mi.UpdateSample())
                {
                    return false;
                }
            }
            return true;
		}
        #endregion // PublicMethods
    }
}
