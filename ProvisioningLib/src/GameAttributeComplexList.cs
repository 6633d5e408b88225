/*
 * Keeps a list of complex items, each grouping attribute items that count as advantages or
 * disadvantages, and drives how they are chosen, checked and reported for a game difficulty level.
 * BuildGameAttributes builds the catalogue; BuildRandomGame gets counts from SetCounts and calls
 * AddAttribute that many times, and each call marks one random attribute and its container as
 * chosen. GetChosenCount and IsInDifficultyRange check the chosen advantage-minus-disadvantage
 * difference against the level. GetChosenLines and GetActiveShortNames report the result. The
 * shared state is mTheList plus the chosen flags on its items, and the list can be saved and
 * loaded as XML or logged at several depths.
 */
using CommonLib;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using WpfGameLib;
using LogDocDepth = WpfGameLib.IdLibrary.LogDocDepth;

namespace ProvisioningLib
{
    [Serializable]
	public partial class GameAttributeComplexList
	{
		/// <summary>
		/// Namespace-qualified type name, computed once when the type is initialised.
		/// </summary>
		public static string CLASS_NAME = typeof(GameAttributeComplexList).ToString();
		private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ids for the complex items (groups) built in BuildGameAttributes, kept apart from the
        /// attribute ids below.
        /// </summary>
        private const int TankTechId = 301;
        private const int TroopTechId = 302;
        private const int NorwayId = 303;
        private const int B29Id = 304;
        private const int EarlyDdayId = 305;
        private const int TransportId = 305;
        private const int ArtilleryId = 306;
        private const int DisasterId = 307;
        private const int Bombing6Id = 308;
        private const int ProximityId = 309;


        /// <summary>
        /// If a gac is passed HAS_ADVANTAGE, and only chosen advantages with IsChooseable == true intersect
        /// with the chooseable list in the gac, then the gac is shown as an Advantage in the game
        /// </summary>
        public const bool HAS_ADVANTAGE = true;
        /// <summary>
        /// Passed as aIsAdvantage = false to AddAttribute and GetChosenCount, so there it selects
        /// disadvantages.
        /// </summary>
        public const bool NO_ADVANTAGE = false;


        /// <summary>
        /// If a gac is passed HAS_DISADVANTAGE, and only chosen disadvantages with IsChooseable == true intersect
        /// with the chooseable list in the gac, then the gac is shown as an Disadvantage in the game
        /// </summary>
        public const bool HAS_DISADVANTAGE = true;
        /// <summary>
        /// Passed for the disadvantage flag of every attribute that BuildGameAttributes creates.
        /// </summary>
        public const bool NO_DISADVANTAGE = false;

        /// <summary>
        /// Advantages
        /// </summary>
        public const int START_SUPERIOR_TANK_ID = 1;
        /// <summary>
        /// Advantage attribute ids start at 1 and disadvantage ids at 101. Lookups by attribute id
        /// return the first group that holds the id, so attribute ids must stay unique across all
        /// groups.
        /// </summary>
        public const int START_SUPERIOR_ARTILLERY_ID = 2;
        public const int START_SUPERIOR_TROOP_ID = 3;
        public const int START_ADV_TANK_ID = 4;
        public const int START_SUPERIOR_TRANSPORT_ID = 5;
        public const int START_THRIVING_ECONOMY_ID = 6;
        public const int START_NO_ALLIED_BLITZ_ID = 7;

        /// <summary>
        /// Disadvantage
        /// </summary>
        public const int START_ALLIES_NORWAY_ID = 101;
        public const int START_ALLIES_B29_ID = 102;
        public const int START_EARLY_DDAY_ID = 103;
        public const string START_TANKDULLARD_TITLE = "Inferior Tanks";
        public const string START_TANKDULLARD_DESC = "Start with worse than average tanks";
		public const int START_TANKDULLARD_ID = 104;
		public const string START_TROOPDULLARD_TITLE = "Inferior Troops";
		public const string START_TROOPDULLARD_DESC = "Start with worse than average troops";
		public const int START_TROOPDULLARD_ID = 105;
		public const string START_TRANSPORTDULLARD_TITLE = "Inferior Transport";
		public const string START_TRANSPORTDULLARD_DESC = "Start with worse than average transport";
		public const int START_TRANSPORTDULLARD_ID = 108;
		public const string START_ARTILLERYDULLARD_TITLE = "Inferior Artillery";
		public const string START_ARTILLERYDULLARD_DESC = "Start with worse than average artillery";
		public const int START_ARTILLERYDULLARD_ID = 106;
		public const int START_RUSSIAN_DISASTER_ID = 107;
		public const int START_NIGHT_BOMBING_ID = 109;
		public const int START_ITALIAN_BOMBING_ID = 110;
		public const int START_PROXIMITY_ID = 111;

        /// <summary>
        /// Owned item list. Set and AddItem store items made by the GameAttributeComplexItem copy
        /// constructor rather than the caller's instances.
        /// </summary>
        private List<GameAttributeComplexItem> mTheList;
		/// <summary>
		/// Index of the current item, or -1 after Reset; GetCurrentItem returns null for any
		/// out-of-range value.
		/// </summary>
		private int mCurIdx;

		/// <summary>
		/// Unlike Set, the setter stores the given list reference as is. The XML serializer reads
		/// and writes the list through this property.
		/// </summary>
		public List<GameAttributeComplexItem> TheListValue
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
		/// Excluded from XML because it is an indexer. An out-of-range get returns null, and an
		/// out-of-range set does nothing.
		/// </summary>
		[XmlIgnore]
		public GameAttributeComplexItem this[int index]
		{
			get
			{
				if (index < 0 || index >= this.mTheList.Count)
					return null;
				return this.mTheList[index];
			}

            set
            {
                if (index < 0 || index >= this.mTheList.Count)
                    return;

                this.mTheList[index] = value;
            }
		}

        /// <summary>
        /// Default constructor for XML Serializer
        /// </summary>
		public GameAttributeComplexList()
		{
			// Leaves an empty list and no current item, so the XmlSerializer can fill both through
			// the public properties.
			Reset();
		}

		/// <summary>
		/// Copies each item of aTheList; aTheList must not be null.
		/// </summary>
		public GameAttributeComplexList(List<GameAttributeComplexItem> aTheList, int aCurIdx)
		{
			Set(aTheList, aCurIdx);
		}

		public GameAttributeComplexList(GameAttributeComplexList aItem)
		{
			Set(aItem);
		}

		public void Reset()
		{
			// Any previous list is dropped rather than cleared, so callers holding the old list
			// reference keep its contents.
			this.mTheList = new List<GameAttributeComplexItem>();
			this.mCurIdx = -1;
		}

		public void Set(List<GameAttributeComplexItem> aTheList, int aCurIdx)
		{
			// A new list replaces the old one, and each element is copied, so the caller's list
			// and items are not shared.
			this.mTheList = new List<GameAttributeComplexItem>();
			foreach (GameAttributeComplexItem gac in aTheList)
			{
				this.mTheList.Add(new GameAttributeComplexItem(gac));
			}

			this.mCurIdx = aCurIdx;
		}

		public void Set(GameAttributeComplexList aFrom)
		{
			// Reads aFrom's private fields directly; aFrom must be non-null. Items are copied one
			// by one, as in the other Set.
			List<GameAttributeComplexItem> lFromList = aFrom.mTheList;
			this.mTheList = new List<GameAttributeComplexItem>();
			foreach (GameAttributeComplexItem gac in lFromList)
			{
				this.mTheList.Add(new GameAttributeComplexItem(gac));
			}

			this.mCurIdx = aFrom.mCurIdx;
		}

		public void AddItem(GameAttributeComplexItem item)
		{
			// Stores a copy. No duplicate-id check is made, so the same item can be added more
			// than once.
			GameAttributeComplexItem newItem = new GameAttributeComplexItem(item);
			this.mTheList.Add(newItem);
		}

		public int GetCount()
		{
			return this.mTheList.Count;
		}

		public GameAttributeComplexItem GetItem(int idx)
		{
			// Same bounds rule as the indexer getter: returns null instead of throwing.
			if (idx < 0 || idx >= this.mTheList.Count)
				return null;

			return this.mTheList[idx];
		}

		public bool RemoveAt(int aIdx)
		{
			// Returns false instead of throwing. mCurIdx is not adjusted, so after a removal it
			// may name a different item or run past the end, in which case GetCurrentItem returns
			// null.
			if (aIdx < 0 || aIdx >= this.mTheList.Count)
				return false;

			this.mTheList.RemoveAt(aIdx);
			return true;
		}

		/// <summary>
		/// Non-generic iterator that lets callers foreach over the items as objects. It walks
		/// mTheList lazily, so changing the list during a foreach makes List's enumerator throw.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (object value in mTheList)
				yield return value;
		}

		/// <summary>
		/// Matches group ids, not attribute ids. Returns the index of the first match, or -1.
		/// </summary>
		public int FindId(int aValue)
		{
			for (int i = 0; i < this.mTheList.Count; i++)
			{
				if (this.mTheList[i].IdValue == aValue)
					return i;
			}
			return -1;
		}

        /// <summary>
        /// Find the first attribute of type. Choose one at random. Mark it as chosen and mark its container as chosen
        /// </summary>
        /// <param name="aIsAdvantage">if true, we are looking for advantages; else disadvantage</param>
        public void AddAttribute(bool aIsAdvantage)
        {
            // Each complex item appends the attributes it offers for the requested kind. The
            // selection rule lives in AddAttributesOfType.
            List<GameAttributeItem> attributeList = new List<GameAttributeItem>();
            foreach (GameAttributeComplexItem gci in mTheList)
            {
                gci.AddAttributesOfType(attributeList, aIsAdvantage);
            }

            // With no candidates, an error is shown and nothing is chosen. BuildRandomGame still
            // goes on with its remaining calls.
            if (attributeList.Count < 1)
            {
                ResultBox.ShowError("AddAttribute(" + aIsAdvantage.ToString() +
                    "): no attributes to choose from");
                return;
            }

            // Draws one candidate, bounded by the candidate count, across all groups together. A
            // group with more candidates is therefore more likely to be picked.
            int rndIdx = Utility.rnd.Next(attributeList.Count);
            GameAttributeItem gai = attributeList[rndIdx];
            // Finds the container by attribute id. Because the first group holding that id wins,
            // duplicate attribute ids would mark the wrong container.
            GameAttributeComplexItem gac = GetGacByAttributeId(gai.IdValue);
            if (gac == null)
            {
                ResultBox.ShowError("AddAttribute: Id " + gai.IdValue.ToString() + " not found");
                return;
            }

            // Mark the container and the attribute as chosen
            gac.IsChosenValue = true;
            gai.IsChosenValue = true;
        }

        /// <summary>
        /// Add the descriptions of chosen advantage (or disadvantages) to the list, and return
        /// </summary>
        /// <param name="aIsAdvantage"></param>
        /// <returns></returns>
        public List<ResultLine> GetChosenLines(bool aIsAdvantage)
        {
            // Filters on each attribute's own chosen and advantage flags and ignores the
            // container's flag. Example: if only "Superior Tanks" is chosen and aIsAdvantage is
            // true, the result is one line, "* Start with above average tanks".
            List<ResultLine> retLines = new List<ResultLine>();
            foreach (GameAttributeComplexItem gci in this.mTheList)
            {
                foreach (GameAttributeItem gai in gci.AttributesValue)
                {
                    if (gai.IsChosenValue && gai.IsAdvantageValue == aIsAdvantage)
                    {
                        retLines.Add(new ResultLine("* " + gai.DescriptionValue));
                    }
                }
            }
            // The result is never empty: when nothing matches, the single line "* None" is
            // returned.
            if (retLines.Count < 1)
            {
                retLines.Add(new ResultLine("* None"));
            }
            return retLines;
        }
		
		/// <summary>
		/// Find the attributecomplexitem containing the attribute with IdValue == idValue
		/// </summary>
		private GameAttributeComplexItem GetGacByAttributeId(int idValue)
		{
			// Uses the attribute list's GetId and returns the first group whose attributes contain
			// the id, or null.
			foreach (GameAttributeComplexItem gac in this.mTheList)
			{
				if (gac.AttributesValue.GetId(idValue) != null)
					return gac;
			}
			return null;
		}

        /// <summary>
        /// Looks up by group id like FindId, but returns the item (or null) instead of its index.
        /// </summary>
        public GameAttributeComplexItem GetId(int aValue)
        {
            foreach (GameAttributeComplexItem gci in this.mTheList)
            {
                if (gci.IdValue == aValue)
                    return gci;
            }
            return null;
        }

		public int FindArea(string aValue)
		{
			for (int i = 0; i < this.mTheList.Count; i++)
			{
				if (this.mTheList[i].AreaValue == aValue)
					return i;
			}
			return -1;
		}

		public GameAttributeComplexItem GetArea(string aValue)
		{
			foreach (GameAttributeComplexItem gac in this.mTheList)
			{
				if (gac.AreaValue == aValue)
					return gac;
			}
			return null;
		}

		public int FindAttributes(GameAttributeList aValue)
		{
			// The == here uses whatever equality GameAttributeList defines, which is reference
			// identity unless that type overloads the operator.
			for (int i = 0; i < this.mTheList.Count; i++)
			{
				if (this.mTheList[i].AttributesValue == aValue)
					return i;
			}
			return -1;
		}

		public GameAttributeComplexItem GetAttributes(GameAttributeList aValue)
		{
			foreach (GameAttributeComplexItem gac in this.mTheList)
			{
				if (gac.AttributesValue == aValue)
					return gac;
			}
			return null;
		}

		public int FindIsChosen(bool aValue)
		{
			// FindIsChosen(true) gives the first chosen group; FindIsChosen(false) gives the first
			// unchosen one.
			for (int i = 0; i < this.mTheList.Count; i++)
			{
				if (this.mTheList[i].IsChosenValue == aValue)
					return i;
			}
			return -1;
		}

		public GameAttributeComplexItem GetIsChosen(bool aValue)
		{
			foreach (GameAttributeComplexItem gac in this.mTheList)
			{
				if (gac.IsChosenValue == aValue)
					return gac;
			}
			return null;
		}

		public int FindHasAdvantage(bool aValue)
		{
			for (int i = 0; i < this.mTheList.Count; i++)
			{
				if (this.mTheList[i].HasAdvantageValue == aValue)
					return i;
			}
			return -1;
		}

		public GameAttributeComplexItem GetHasAdvantage(bool aValue)
		{
			foreach (GameAttributeComplexItem gac in this.mTheList)
			{
				if (gac.HasAdvantageValue == aValue)
					return gac;
			}
			return null;
		}

		public int FindHasDisadvantage(bool aValue)
		{
			for (int i = 0; i < this.mTheList.Count; i++)
			{
				if (this.mTheList[i].HasDisadvantageValue == aValue)
					return i;
			}
			return -1;
		}

		public GameAttributeComplexItem GetHasDisadvantage(bool aValue)
		{
			foreach (GameAttributeComplexItem gac in this.mTheList)
			{
				if (gac.HasDisadvantageValue == aValue)
					return gac;
			}
			return null;
		}

        /// <summary>
        /// Randomly choose advantages and disadvantages for the level
        /// </summary>
        /// <param name="aLevel"></param>
        public void BuildRandomGame(GameLevel aLevel)
        {
            // Existing choices are kept and new ones are added on top. Call ClearChoices first for
            // a fresh draw.
            int advantageCnt, disadvantageCnt;
            SetCounts(aLevel, out advantageCnt, out disadvantageCnt);

            int i;
            // Advantages are drawn first, then disadvantages; each AddAttribute call performs one
            // draw.
            for (i = 0; i < advantageCnt; i++)
            {
                AddAttribute(GameAttributeComplexList.HAS_ADVANTAGE);
            }

            for (i = 0; i < disadvantageCnt; i++)
            {
                AddAttribute(GameAttributeComplexList.NO_ADVANTAGE);
            }
        }

        /// <summary>
        /// Set the number of advantages and disadvantages for the level
        /// </summary>
        /// <param name="aLevel"></param>
        /// <param name="advantageCnt"></param>
        /// <param name="disadvantageCnt"></param>
        private void SetCounts(GameLevel aLevel,
            out int advantageCnt, out int disadvantageCnt)
        {
            // Base counts by level: EASY 1/0, HARD 0/1, EXPERT 0/2, and MEDIUM or any other value
            // 0/0. The difference matches AdvantageDisadvantageDifference.
            switch (aLevel)
            {
                case GameLevel.EASY:
                    advantageCnt = 1;
                    disadvantageCnt = 0;
                    break;
                case GameLevel.HARD:
                    advantageCnt = 0;
                    disadvantageCnt = 1;
                    break;
                case GameLevel.EXPERT:
                    advantageCnt = 0;
                    disadvantageCnt = 2;
                    break;
                default:
                    advantageCnt = 0;
                    disadvantageCnt = 0;
                    break;
            }

            // Adds the same draw of 0 or 1 to both counts, so an extra advantage/disadvantage pair
            // can be added without changing the difference. Example: EXPERT with a draw of 1 gives
            // 1 advantage and 3 disadvantages, difference -2.
            int rnd = Utility.rnd.Next(2);
            // For MEDIUM only, a first draw of 0 is redrawn once, so MEDIUM gets the extra pair
            // more often than the other levels.
            if (aLevel == GameLevel.MEDIUM && rnd == 0)
                rnd = Utility.rnd.Next(2);
            advantageCnt += rnd;
            disadvantageCnt += rnd;
        }

		public GameAttributeComplexItem GetCurrentItem()
		{
			// Returns null for -1 (the value after Reset) and for an index left stale by RemoveAt.
			if (this.mCurIdx < 0 || this.mCurIdx >= mTheList.Count)
				return null;

			return this.mTheList[mCurIdx];
		}

		public static string ToStringP(GameAttributeComplexList aValue)
		{
			// Null-safe wrapper around ToString for use in log messages.
			if (aValue == null)
				return "null";
			return aValue.ToString();
		}

		public override string ToString()
		{
			// Gives only the item count and the current index, not the items themselves.
			return "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")") +
				", mCurIdx=" + mCurIdx.ToString();
		}

		public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
		{
			// The detail string comes back empty when the logger is not enabled for aLevel, so no
			// item text is built in that case.
			string resultStr = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
			logger.Log(aLevel, resultStr);
		}

		public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
		{
			if (IdLibrary.WithinLoggerLevel(logger, aLevel) == false)
				return "";

			StringBuilder sb = new StringBuilder();
			// Terse gives the header line alone, without any items.
			if (aDepth == LogDocDepth.Terse)
			{
				sb.Append(aIndent + aHeader + " GameAttributeComplexList. CurIdx=" + this.mCurIdx +
					", item count=" + mTheList.Count.ToString() + ":");
				return sb.ToString();
			}

			sb.AppendLine();
			sb.AppendLine(aIndent + aHeader + " GameAttributeComplexList. CurIdx=" + this.mCurIdx +
					", item count=" + mTheList.Count.ToString() + " (" + aDepth.ToString() + "):");
			for (int i = 0; i < mTheList.Count; i++)
			{
				string s;
				// Each item is logged one depth lower: Verbose stays Verbose, Normal becomes
				// Basic, and Basic becomes Terse. Terse has already returned above, so the default
				// only catches other enum values.
				switch (aDepth)
				{
					case LogDocDepth.Verbose:
						s = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
						break;
					case LogDocDepth.Normal:
						s = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.Basic);
						break;
					case LogDocDepth.Basic:
						s = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.Terse);
						break;
					default:
						s = "unknown";
						break;
				}
				sb.AppendLine(s);
			}

			sb.Append(aIndent + "    End of GameAttributeComplexList");
			return sb.ToString();
		}

        //---------------------------------------
        // Serializeration
        //---------------------------------------

        /// <summary>
        /// Return an XML string of this GameAttributeComplexList
        /// </summary>
        /// <returns></returns>
        public string ToXML()
        {
            try
            {
                // Serializes through the public read/write properties TheListValue and
                // CurIdxValue; the indexer is excluded by XmlIgnore.
                XmlSerializer x = new XmlSerializer(typeof(GameAttributeComplexList));

                // Writes into IdLibrary's Utf8StringWriter, and the finished text is returned from
                // the writer.
                using (StringWriter writer = new IdLibrary.Utf8StringWriter())
                {
                    x.Serialize(writer, this);
                    return writer.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                // The exception is logged and then rethrown wrapped, with the original as its
                // InnerException.
                throw new Exception("ToXML", ex);
            }
        }

        /// <summary>
        /// Deserialize the string to a GameAttributeComplexList
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public GameAttributeComplexList FromXML(string xml)
        {
            // Does not read or change this instance. A null or empty string returns null without
            // any exception.
            GameAttributeComplexList ret = null;

            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer x = new XmlSerializer(typeof(GameAttributeComplexList));
                    // The serializer builds the result through the default constructor (Reset) and
                    // then sets its properties.
                    ret = (GameAttributeComplexList)x.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }

            return ret;
        }

        public bool WriteFile(string fileName)
        {
            try
            {
                using StreamWriter objStreamWriter = new StreamWriter(fileName);
                objStreamWriter.Write(this.ToXML());
                objStreamWriter.Close();
            }
            catch (Exception ex)
            {
                // Any failure, from serializing or from file I/O, is logged at Info and reported
                // as false.
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        public bool ReadFile(string fileName)
        {
            String szFromTheFile;
            try
            {
                using StreamReader objStreamReader = new StreamReader(fileName);
                szFromTheFile = objStreamReader.ReadToEnd();
                objStreamReader.Close();
                GameAttributeComplexList newItem = this.FromXML(szFromTheFile);
                Set(newItem);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Self-test: builds a list, copies it into list2 and adds two samples, checks FindId on a
        /// missing and a present id, removes one item, and writes list2 to a file in the working
        /// directory. It then reads that file into list. It returns false at the first failing
        /// step.
        /// </summary>
        public static bool Tester()
        {
            string filename = "testGameAttributeComplex.xml";

			GameAttributeComplexList list, list2;
			GameAttributeComplexItem itemL2, itemL3;
            try
            {
                logger.Info("");
                // The current index is 2 while the list holds one item, so GetCurrentItem on this
                // list returns null.
                list = new GameAttributeComplexList(new List<GameAttributeComplexItem>(), 2);
                GameAttributeComplexItem item1 = GameAttributeComplexItem.BuildSample(1);
				list.AddItem(item1);
				
				logger.Info("Tester:2: 1 item list string=[" + list.ToString() + "]");

                // list2 starts as a copy of list's one item, so after the two AddItem calls it
                // holds three items.
                list2 = new GameAttributeComplexList(list);
                itemL2 = GameAttributeComplexItem.BuildSample(2);
                list2.AddItem(itemL2);

                itemL3 = GameAttributeComplexItem.BuildSample(3);
                list2.AddItem(itemL3);

				list2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.Verbose);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            // Find, Delete
            try
            {
				list2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.Verbose);

				// Expected to fail, because no sample item is built with id -1.
				int foundAt = list2.FindId(-1);
				if (foundAt >= 0)
				{
					logger.Info("Tester: FindId(-1) succeeded, returning false");
					return false;
				}

				foundAt = list2.FindId(list2[0].IdValue);
				if (foundAt < 0)
				{
					logger.Info("Tester:5: FindId(list2[0].IdValue) failed, returning false");
					return false;
				}

                if (list2.RemoveAt(foundAt) == false)
                {
                    logger.Info("Tester:6: list2.RemoveAt(" + foundAt.ToString() + ") failed, returning false");
                    return false;
                }

				list2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.Terse);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }
                        
            // Write, Read
            try
            {
                if (list2.WriteFile(filename) == false)
                {
                    logger.Info("Tester:7: list2 WriteFile(" + filename + ") failed, returning false");
                    return false;
                }
                // Reading into list replaces its single item with list2's two remaining items.
                if (list.ReadFile(filename) == false)
                {
                    logger.Info("Tester:8: ReadFile(" + filename + ") failed, returning false");
                    return false;
                }
                list.Logit(LogLevel.Info, "", "Tester:9: Read " + filename + ":", LogDocDepth.Verbose);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }

            return true;
        }

        public static GameAttributeComplexList BuildSample(int aValue)
        {
            GameAttributeComplexItem item;
            // The sample list has a current index of 1. Values 1 to 3 give three items from the
            // matching item sample, and any other value gives three items from sample -1.
            GameAttributeComplexList list = new GameAttributeComplexList(new List<GameAttributeComplexItem>(), 1);
            
            if (aValue == 1 || aValue == 2 || aValue == 3)
            {
                item = GameAttributeComplexItem.BuildSample(aValue);
                list.AddItem(item);
                item = GameAttributeComplexItem.BuildSample(aValue);
                list.AddItem(item);
                item = GameAttributeComplexItem.BuildSample(aValue);
                list.AddItem(item);
            }
            else
            {
                item = GameAttributeComplexItem.BuildSample(-1);
                list.AddItem(item);
                item = GameAttributeComplexItem.BuildSample(-1);
                list.AddItem(item);
                item = GameAttributeComplexItem.BuildSample(-1);
                list.AddItem(item);
            }

            return list;
        }

        /// <summary>
        /// Stops at the first item whose update fails and returns false. Items earlier in the list
        /// stay updated.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");
            foreach (GameAttributeComplexItem item in this.mTheList)
            {
                if (item.UpdateSample() == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when the difference between chosen advantages and
        /// disadvantages matches the difficulty level (Easy = 1 more advantage,
        /// Medium = equal, Hard = 1 more disadvantage, Expert = 2 more disadvantages)
        /// </summary>
        /// <param name="errmsg">Assigned an error message if this function returns false, else null</param>
        /// <returns></returns>
        public bool IsInDifficultyRange(GameLevel aDifficultyLevel, out string errmsg)
        {
            // Counts come from the attributes' own chosen flags, not their containers' flags.
            int advantageCnt = GetChosenCount(GameAttributeComplexList.HAS_ADVANTAGE);
            int disadvantageCnt = GetChosenCount(GameAttributeComplexList.NO_ADVANTAGE);
            int difference = advantageCnt - disadvantageCnt;
            int reqdDiff = AdvantageDisadvantageDifference(aDifficultyLevel);

            // Example: HARD requires -1, so 1 advantage with 2 disadvantages passes, while 1 with
            // 1 gives a difference of 0 and fails.
            if (difference == reqdDiff)
            {
                errmsg = null;
                return true;
            }

            // Unequal. Return error message
            StringBuilder errbuf = new StringBuilder();
            errbuf.AppendLine("A " + aDifficultyLevel.ToString() + " game has " +
                GameAttributeComplexList.DifficultyLevelSummary(aDifficultyLevel) + ".");
            errbuf.AppendLine();

            // The singular form is used only for a count of exactly 1; zero and larger counts get
            // an "s".
            string pluralAdv = (advantageCnt == 1) ? "" : "s";
            string pluralDis = (disadvantageCnt == 1) ? "" : "s";
            errbuf.AppendLine("You have selected " + advantageCnt.ToString() + " advantage" + pluralAdv +
                    " and " + disadvantageCnt.ToString() + " disadvantage" + pluralDis + ".");
            errbuf.AppendLine("You will need to adjust to continue.");

            errmsg = errbuf.ToString();
            return false;

        }

        /// <summary>
        /// Required advantage-minus-disadvantage difference: EASY 1, HARD -1, EXPERT -2, and MEDIUM
        /// or any other value 0.
        /// </summary>
        private static int AdvantageDisadvantageDifference(GameLevel aDifficultyLevel)
        {
            int reqdDiff;
            switch (aDifficultyLevel)
            {
                case GameLevel.HARD:
                    reqdDiff = -1;
                    break;
                case GameLevel.EASY:
                    reqdDiff = 1;
                    break;
                case GameLevel.EXPERT:
                    reqdDiff = -2;
                    break;
                default:
                    reqdDiff = 0;
                    break;
            }

            return reqdDiff;
        }

        public static string DifficultyLevelSummary(GameLevel aDifficultyLevel)
        {
            int reqdDiff = AdvantageDisadvantageDifference(aDifficultyLevel);

            string pluralStr = "";
            // The plural is used whenever the absolute difference is not 1, and also for 0.
            if (reqdDiff > 1 || reqdDiff == 0 || reqdDiff < -1)
                pluralStr = "s";

            // Examples: EASY gives "1 more advantage than disadvantages", EXPERT gives "2 more
            // disadvantages than advantages", and MEDIUM gives "equal advantages and
            // disadvantages".
            if (reqdDiff > 0)
                return reqdDiff.ToString() + " more advantage" + pluralStr + " than disadvantages";
            if (reqdDiff == 0)
                return "equal advantages and disadvantages";
            return (-1 * reqdDiff).ToString() + " more disadvantage" + pluralStr + " than advantages";
        }

        /// <summary>
        /// Return a count of chosen advantages or disadvantages
        /// </summary>
        /// <param name="aIsAdvantage">If true, return # advantages, else return # disadvantages</param>
        /// <returns>Count of matches</returns>
        public int GetChosenCount(bool aIsAdvantage)
        {
            // Uses the same filter as GetChosenLines, so its count equals that method's line count
            // except at zero, where GetChosenLines returns "* None".
            int choosenCount = 0;
            foreach (GameAttributeComplexItem gci in this.mTheList)
            {
                foreach (GameAttributeItem gai in gci.AttributesValue)
                {
                    if (gai.IsChosenValue && gai.IsAdvantageValue == aIsAdvantage)
                    {
                        choosenCount++;
                    }
                }
            }
            return choosenCount;
        }

		/// <summary>
		/// Returns a list of all the available advantages and disadvantages
		/// </summary>
		/// <returns>A list of advantages and disadvantages</returns>
		public static GameAttributeComplexList BuildGameAttributes()
		{
			// Builds a new catalogue on each call, using the default constructor, so the current
			// index is -1.
			GameAttributeComplexList list = new GameAttributeComplexList();

			// Item
			GameAttributeComplexItem item = new GameAttributeComplexItem(
				TankTechId, "Tank Tech", new GameAttributeList(), false, true, true);
			GameAttributeItem attrItem = new GameAttributeItem(
				START_SUPERIOR_TANK_ID, "Superior Tanks", "Start with above average tanks",
				GameAttributeComplexList.HAS_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			// The attributes go straight into the group's own list. AddItem on the outer list then
			// stores a copy of the whole group.
			item.AttributesValue.AddItem(attrItem);
			attrItem = new GameAttributeItem(START_TANKDULLARD_ID, START_TANKDULLARD_TITLE,
				START_TANKDULLARD_DESC,
				GameAttributeComplexList.NO_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			item.AttributesValue.AddItem(attrItem);
			list.AddItem(item);
			
			// Item
			item = new GameAttributeComplexItem(
				TroopTechId, "Troop Tech", new GameAttributeList(), false, true, true);
			attrItem = new GameAttributeItem(
				START_SUPERIOR_TROOP_ID, "Superior Troops", "Start with above average troops",
				GameAttributeComplexList.HAS_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			item.AttributesValue.AddItem(attrItem);
			attrItem = new GameAttributeItem(START_TROOPDULLARD_ID, START_TROOPDULLARD_TITLE,
				START_TROOPDULLARD_DESC,
				GameAttributeComplexList.NO_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			item.AttributesValue.AddItem(attrItem);
			list.AddItem(item);
			
			// Item
			item = new GameAttributeComplexItem(
				TransportId, "Transport Tech", new GameAttributeList(), false, true, true);
			attrItem = new GameAttributeItem(
				START_SUPERIOR_TRANSPORT_ID, "Superior Transport", "Start with above average transport",
				GameAttributeComplexList.HAS_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			item.AttributesValue.AddItem(attrItem);
			attrItem = new GameAttributeItem(START_TRANSPORTDULLARD_ID, START_TRANSPORTDULLARD_TITLE,
				START_TRANSPORTDULLARD_DESC,
				GameAttributeComplexList.NO_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			item.AttributesValue.AddItem(attrItem);
			list.AddItem(item);
			
			// Item
			item = new GameAttributeComplexItem(
				ArtilleryId, "Artillery Tech", new GameAttributeList(), false, true, true);
			attrItem = new GameAttributeItem(
				START_SUPERIOR_ARTILLERY_ID, "Superior Artillery", "Start with above average artillery",
				GameAttributeComplexList.HAS_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			item.AttributesValue.AddItem(attrItem);
			attrItem = new GameAttributeItem(START_ARTILLERYDULLARD_ID, START_ARTILLERYDULLARD_TITLE,
				START_ARTILLERYDULLARD_DESC,
				GameAttributeComplexList.NO_ADVANTAGE, GameAttributeComplexList.NO_DISADVANTAGE);
			item.AttributesValue.AddItem(attrItem);
			list.AddItem(item);
			
			return list;
		}

		/// <summary>
		/// Clear all the IsChoosen variables of attributes and complexioxes
		/// </summary>
		public void ClearChoices()
		{
			// Delegates to each group; the current index and the list membership are not changed.
			foreach (GameAttributeComplexItem gci in this.mTheList)
			{
				gci.ClearChoices();
			}
		}
		
		/// <summary>
		/// Find the complex item and the attribute with the given attribute ID
		/// </summary>
		/// <param name="aId"></param>
		/// <param name="aGaci"></param>
		/// <param name="aGai"></param>
		/// <returns></returns>
		public bool GetComplexByAttributeId(int aId, out GameAttributeComplexItem aGaci, out GameAttributeItem aGai)
		{
			// Both outputs are set to null first, so they are defined when the method returns
			// false.
			aGaci = null;
			aGai = null;
			foreach (GameAttributeComplexItem gci in this.mTheList)
			{
				GameAttributeItem gai = gci.GetAttributeById(aId);
				if (gai != null)
				{
					aGaci = gci;
					aGai = gai;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Given an attribute ID, return if the settings are active
		/// </summary>
		/// <param name="aId"></param>
		/// <returns></returns>
		public bool IsAttributeChosen(int aId)
		{
			// The first group that holds the id decides the answer. An unknown id returns false,
			// the same result as an attribute that is not chosen.
			foreach (GameAttributeComplexItem gci in this.mTheList)
			{
				GameAttributeItem gai = gci.GetAttributeById(aId);
				if (gai != null)
					return gai.IsChosenValue;
			}
			return false;
		}

		/// <summary>
		/// Needs both the container and the attribute to be chosen, unlike GetChosenLines and
		/// GetChosenCount. Names follow list order and then attribute order.
		/// </summary>
		public List<string> GetActiveShortNames()
		{
			List<string> retVal = new List<string>();
			foreach (GameAttributeComplexItem gci in this.mTheList)
			{
				if (gci.IsChosenValue)
				{
					foreach (GameAttributeItem gai in gci.AttributesValue)
					{
						if (gai.IsChosenValue)
						{
							retVal.Add(gai.ShortNameValue);
						}
					}
				}
			}
			return retVal;
		}
    }
}
