/*
 * Models one commodity holding as a name key, an amount against a maximum, and a production value,
 * a cost and a stored category. The string constants serve as name keys. Static switch tables
 * derive a key's category, its sibling names, its level and its image base name, so these tables
 * and the level lists in GetImageRelPath must agree when a key is added. Items round-trip through
 * XmlSerializer as strings or files, and ReadFile copies the parsed values into the existing
 * instance. Image helpers turn a key into a pack-URI bitmap or rectangle, DetermineGain scores an
 * item against requested names, and CreateEntryList builds the display-name table with grid
 * positions.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Serialization;
using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
    /// <summary>
    /// XmlSerializer writes and reads the public read/write properties (NameValue, AmountValue,
    /// MaxValue, Production, Cost, Category). It needs the public parameterless constructor below.
    /// Constants and static fields are not part of the serialized form.
    /// </summary>
    [Serializable]
    public class CommodityItem
    {
        /// <summary>
        /// Name keys that are not in any category group. CatFromName returns null for them,
        /// GetLevel returns 0, and only Filled and Unfilled have an image base name.
        /// </summary>
        public const string COMMOD_POP = "Pop";
        public const string COMMOD_RAW_FOOD = "Raw Food";
        public const string COMMOD_WOOD = "Wood";
        public const string COMMOD_ORE = "Ore";
        public const string COMMOD_YARD = "Repl Yard";
        public const string COMMOD_FILLED = "Filled";
        public const string COMMOD_UNFILLED = "Unfilled";

        //support area
        public const string COMMOD_SUPPORT_CAT = "Support";
        /// <summary>
        /// The four support keys all end in 0 but are not any-level names. GetLevel returns 0 for
        /// them, and ChoicesFromCat lists them without an any or foreign member.
        /// </summary>
        public const string COMMOD_FOOD0 = "Food0";
        public const string COMMOD_FUEL0 = "Fuel0";
        public const string COMMOD_AMMO0 = "Ammo0";
        public const string COMMOD_SPIR0 = "Chaplain0";

        // this is the troops level 0
        public const string COMMOD_TROOP_CAT = "Troop";
        /// <summary>
        /// Every unit group follows the same pattern: suffix 0 is the any-level key, suffixes 1 to
        /// 3 are levels, and suffix 4 is the foreign key. ChoicesFromCat lists them in that order,
        /// so list index equals suffix.
        /// </summary>
        public const string COMMOD_TROOP_ANY = "Troop0";
        public const string COMMOD_TROOP1 = "Troop1";
        public const string COMMOD_TROOP2 = "Troop2";
        public const string COMMOD_TROOP3 = "Troop3";
        public const string COMMOD_TROOP_FOREIGN = "Troop4";

        // this is the spy level 0
        public const string COMMOD_SPY_CAT = "Spy";
        public const string COMMOD_SPY_ANY = "Spy0";
        public const string COMMOD_SPY_SPY1 = "Spy1";
        public const string COMMOD_SPY_SPY2 = "Spy2";
        public const string COMMOD_SPY_SPY3 = "Spy3";
        public const string COMMOD_SPY_FOREIGN = "Spy4";

        // this is ship level 0
        public const string COMMOD_SHIP_CAT = "Ship";
        public const string COMMOD_SHIP_ANY = "Ship0";
        public const string COMMOD_SHIP_SHIP1 = "Ship1";
        public const string COMMOD_SHIP_SHIP2 = "Ship2";
        public const string COMMOD_SHIP_SHIP3 = "Ship3";
        public const string COMMOD_SHIP_FOREIGN = "Ship4";

        // this is air level 0
        public const string COMMOD_AIR_CAT = "Air";
        public const string COMMOD_AIR_ANY = "Air0";
        public const string COMMOD_AIR_AIR1 = "Air1";
        public const string COMMOD_AIR_AIR2 = "Air2";
        public const string COMMOD_AIR_AIR3 = "Air3";
        public const string COMMOD_AIR_FOREIGN = "Air4";

        // this is artillery level 0
        public const string COMMOD_ARTY_CAT = "Arty";
        public const string COMMOD_ARTY_ANY = "Arty0";
        public const string COMMOD_ARTY_MORTAR = "Arty1";
        public const string COMMOD_ARTY_FIELD = "Arty2";
        public const string COMMOD_ARTY_ARTY = "Arty3";
        public const string COMMOD_ARTY_FOREIGN = "Arty4";

        // this is tank level 0
        public const string COMMOD_TANK_CAT = "Tank";
        /// <summary>
        /// Tank keys use the prefix "Tankc" while the category string is "Tank". Keys are only
        /// matched whole through switches and never split by prefix, so the mismatch has no effect
        /// on lookups.
        /// </summary>
        public const string COMMOD_TANK_ANY = "Tankc0";
        public const string COMMOD_TANK_CAR = "Tankc1";
        public const string COMMOD_TANK_LIGHT = "Tankc2";
        public const string COMMOD_TANK_HEAVY = "Tankc3";
        public const string COMMOD_TANK_FOREIGN = "Tankc4";

        // this is transportation level 0
        public const string COMMOD_TRANS_CAT = "Trans";
        public const string COMMOD_TRANS_ANY = "Trans0";
        public const string COMMOD_TRANS_JEEP = "Trans1";
        public const string COMMOD_TRANS_TRUCK = "Trans2";
        public const string COMMOD_TRANS_HALFTRACK = "Trans3";
        public const string COMMOD_TRANS_FOREIGN = "Trans4";

        // this is weapons level 0
        public const string COMMOD_WEAPON_CAT = "Weapon";
        public const string COMMOD_WEAPON_ANY = "Weapon0";
        public const string COMMOD_WEAPON_PISTOL = "Weapon1";
        public const string COMMOD_WEAPON_RIFLE = "Weapon2";
        public const string COMMOD_WEAPON_MG = "Weapon3";
        public const string COMMOD_WEAPON_FOREIGN = "Weapon4";

        /// <summary>
        /// Backing fields for NameValue, AmountValue and MaxValue. Set(CommodityItem) and ToString
        /// read them directly rather than through the properties.
        /// </summary>
        private string mName;
        private int mAmount;
        private int mMax;
        /// <summary>
        /// Production and Cost are carried, copied, logged and serialized here but take no part in
        /// any calculation in this class.
        /// </summary>
        public int Production { get; set; }
        public int Cost { get; set; }

        /// <summary>
        /// Category is stored independently of NameValue and can disagree with
        /// CatFromName(NameValue). GetNameByCategoryLevel uses this stored value, while
        /// GetRelatedList derives the category from the name.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Builds the list of keys related to this item's name. For example, "Weapon2" maps to
        /// Weapon and yields Weapon0 through Weapon4 plus "anyic". A name with no category gives an
        /// empty list with no "anyic".
        /// </summary>
        public List<string> GetRelatedList()
        {
            // CatFromName returns null for unknown names, and ChoicesFromCat(null) falls to its
            // default case, which returns an empty list.
            var cat = CatFromName(this.NameValue);
            List<string> result;

            if (cat == COMMOD_SUPPORT_CAT)
            {
                // Support items get icon keys instead of commodity names.
                // GetImageBaseNameFromTypeSubType passes these keys through unchanged as image
                // base names.
                result = new List<string> { "artyic", "infic", "tankic", "reconic" };
            }
            else
            {
                result = ChoicesFromCat(cat);
            }

            //add anyic
            if (cat == COMMOD_ARTY_CAT || cat == COMMOD_TROOP_CAT || cat == COMMOD_TANK_CAT || cat == COMMOD_WEAPON_CAT)
            {
                // Appending is possible because ChoicesFromCat builds a new list on every call, so
                // no shared table is changed.
                result.Add("anyic");
            }

            return result;
        }

        /// <summary>
        /// Looks up this item's name in the supplied entry list and returns that entry's display
        /// name, or "Unknown" when no entry has a matching key.
        /// </summary>
        public string GetHumanNameByKey(List<CommodityItem.RowColumnCommodityLocation> aEntries)
        {
            RowColumnCommodityLocation entry = RowColumnCommodityLocation.GetByKey(this.NameValue, aEntries);

            return entry == null ? "Unknown" : entry.ProdName;
        }

        /// <summary>
        /// One row of the display table: a name key, a zero-based level, a display name, and a grid
        /// row and column. Instances are built by CreateEntryList and searched by key.
        /// </summary>
        public class RowColumnCommodityLocation
        {
            public string Key { get; set; }

            public int Level { get; set; }

            public string ProdName { get; set; }

            public int Row { get; set; }

            public int Col { get; set; }

            public RowColumnCommodityLocation(string aKey, int aLevel, string aProdName, int aRow, int aCol)
            {
                Key = aKey;
                Level = aLevel;
                ProdName = aProdName;
                Row = aRow;
                Col = aCol;
            }

            public override string ToString()
            {
                return $"Key='{Key}', Level={Level}, ProdName='{ProdName}', Row={Row}, Col={Col}";
            }

            /// <summary>
            /// List.Find returns the first entry whose Key equals aKey, or null when none matches.
            /// With duplicate keys, only the earliest entry is ever returned.
            /// </summary>
            public static RowColumnCommodityLocation GetByKey(string aKey, List<RowColumnCommodityLocation> aList)
            {
                return aList.Find(x => x.Key == aKey);
            }
        };

        /// <summary>
        /// Property wrappers over the private fields. They are the members XmlSerializer reads and
        /// writes, so renaming them changes the XML element names.
        /// </summary>
        public string NameValue { get { return mName; } set { mName = value; } }
        public int AmountValue { get { return mAmount; } set { mAmount = value; } }

        public int MaxValue { get { return mMax; } set { mMax = value; } }

        /// <summary>
        /// Parameterless construction yields the sentinel state from Reset. XmlSerializer uses this
        /// constructor before it fills in the properties.
        /// </summary>
        public CommodityItem()
        {
            Reset();
        }

        /// <summary>
        /// Builds an item from explicit values; all six are stored exactly as given, with no range
        /// checks.
        /// </summary>
        public CommodityItem(string aName, int aAmount, int aMax, int aProduction, int aCost, string aCat)
        {
            Set(aName, aAmount, aMax, aProduction, aCost, aCat);
        }

        /// <summary>
        /// Copy constructor. Because Set copies the values into this new object, later changes to
        /// either item do not affect the other.
        /// </summary>
        public CommodityItem(CommodityItem aItem)
        {
            Set(aItem);
        }

        /// <summary>
        /// Sentinel state: the name "unused", an amount and maximum of -1, zero production and
        /// cost, and an empty category. Since -1 &gt;= -1, GetUsedCommodities with onlyNeeded skips
        /// such items.
        /// </summary>
        public void Reset()
        {
            mName = "unused";
            mAmount = -1;
            mMax = -1;
            Production = 0;
            Cost = 0;
            Category = "";

        }

        /// <summary>
        /// Overwrites all six values. The category is taken as given and is not checked against
        /// CatFromName(aName).
        /// </summary>
        public void Set(string aName, int aAmount, int aMax, int aProduction, int aCost, string aCat)
        {
            this.mName = aName;
            this.mAmount = aAmount;
            this.mMax = aMax;
            this.Production = aProduction;
            this.Cost = aCost;
            this.Category = aCat;
        }

        /// <summary>
        /// Copies all six values from aFrom, including the private fields, which are accessible
        /// because aFrom is the same class. ReadFile relies on this to load parsed data into an
        /// existing item.
        /// </summary>
        public void Set(CommodityItem aFrom)
        {
            this.mName = aFrom.mName;
            this.mAmount = aFrom.mAmount;
            this.mMax = aFrom.mMax;
            this.Production = aFrom.Production;
            this.Cost = aFrom.Cost;
            this.Category = aFrom.Category;
        }

        /// <summary>
        /// Null-safe wrapper for ToString, returning the text "null" when aValue is null.
        /// </summary>
        public static string ToStringP(CommodityItem aValue)
        {
            if (aValue == null) { return "null"; }

            return aValue.ToString();
        }

        /// <summary>
        /// BuildSample(1) renders as "Cat=Weapon: aaa=1/1 (Cost=3, Prod 2)".
        /// </summary>
        public override string ToString()
        {
            return "Cat=" + this.Category + ": " + this.mName + "=" + mAmount + "/" + this.mMax + " (Cost=" + Cost + ", Prod " + Production + ")";
        }

        /// <summary>
        /// Gives just amount over maximum, for example "1/1", or "-1/-1" after Reset.
        /// </summary>
        public string ToAmtString()
        {
            return mAmount + "/" + this.mMax;
        }

        /// <summary>
        /// Formats the item with LogitDetailToString and writes the result to the class logger at
        /// the same level.
        /// </summary>
        public void Logit(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            var str = this.LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, str);
        }

        /// <summary>
        /// Returns an empty string when IdLibrary.WithinLoggerLevel reports the level as off, so no
        /// text is built for a disabled level.
        /// </summary>
        public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();

            // NoRecursion produces a single line with no trailing newline, made of the indent,
            // header and ToString text.
            if (aDepth == LogDocDepth.NoRecursion)
            {
                sb.Append(aIndent + aHeader + " " + this.ToString());
                return sb.ToString();
            }

            // Any other depth produces three newline-terminated lines: a header naming the depth,
            // an indented field line, and an end marker.
            sb.AppendLine(aIndent + aHeader + " CommodityItem (" + aDepth + "):");
            sb.AppendLine(aIndent + "    mName='" + this.mName + "', mAmount=" + this.mAmount + "/" + this.mMax + ", Cost=" + this.Cost + ", Prod=" + this.Production);
            sb.AppendLine(aIndent + "    End of CommodityItem");

            return sb.ToString();
        }

        /// <summary>
        /// Adds this item's score to gain and the withheld part to minus, so callers must
        /// initialize both and can sum over many items. The base is 4 for unmatched names and 6, 8
        /// or 10 for the level 1, 2 or 3 name, and each penalty below halves it.
        /// </summary>
        internal void DetermineGain(ref int gain, ref int minus, string aLevel1Name, string aLevel2Name, string aLevel3Name, string aCorrectName)
        {
            int iProduceBaseValue = 4;
            int iMinusBaseValue = 0;
            int ff = 1;

            // The level checks run in order and the first match wins, so a name equal to more than
            // one level argument takes the lowest level's value.
            if (this.NameValue == aLevel1Name)
            {
                iProduceBaseValue = 6;
            }
            else if (this.NameValue == aLevel2Name)
            {
                iProduceBaseValue = 8;
            }
            else if (this.NameValue == aLevel3Name)
            {
                iProduceBaseValue = 10;
            }

            // First penalty: this item is an any-level name, or it is not the requested name while
            // the request itself is a specific name. A specific item asked for by an any-level
            // name escapes this penalty.
            if (IsAnyLevel(NameValue) || (this.NameValue != aCorrectName && !IsAnyLevel(aCorrectName)))
            {
                ff *= 2;
            }

            // Second penalty: this item is an any-level name, or its amount is below its maximum
            // while the request is specific. An any-level item always takes both penalties, so ff
            // reaches 4.
            if (IsAnyLevel(NameValue) || (AmountValue < MaxValue && !IsAnyLevel(aCorrectName)))
            {
                ff *= 2;
            }

            // Integer division rounds down. For example, a level 3 item at base 10 with both
            // penalties gets 10 / 4 = 2, so minus grows by 8 and gain by 2. An any-level item at
            // base 4 gets 1 and adds 3 to minus.
            if (ff != 1)
            {
                var iNewValue = iProduceBaseValue / ff;
                iMinusBaseValue = iProduceBaseValue - iNewValue;

                minus += iMinusBaseValue;

                //only gain the rest after the penalty
                iProduceBaseValue = iProduceBaseValue - iMinusBaseValue;
            }

            // With no penalty, ff stays 1 and the full base is added to gain while minus is
            // unchanged.
            gain += iProduceBaseValue;
        }


        /// <summary>
        /// Serializes this item to an XML string through a Utf8StringWriter. Any failure is logged
        /// at Error level and rethrown.
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CommodityItem));
                using (StringWriter textWriter = new Utf8StringWriter())
                {
                    serializer.Serialize(textWriter, this);
                    return textWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                // The original exception becomes the inner exception, so callers must inspect
                // InnerException for the cause.
                throw new Exception("ToXML", ex);
            }
        }

        /// <summary>
        /// Parses XML into a new item and leaves this instance untouched. A null or empty string
        /// returns null without parsing, and malformed XML is logged and rethrown wrapped.
        /// </summary>
        public CommodityItem FromXML(string xml)
        {
            CommodityItem result = null;

            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(CommodityItem));
                    result = (CommodityItem)serializer.Deserialize(new StringReader(xml));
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
        /// Writes ToXML output to fileName, replacing any existing file. Exceptions, including
        /// those from ToXML, are logged at Info level and reported as false.
        /// </summary>
        public bool WriteFile(string fileName)
        {
            try
            {
                using StreamWriter writer = new StreamWriter(fileName);

                writer.Write(this.ToXML());
                writer.Close();
            }
            catch (Exception e)
            {
                logger.Info("WriteFile: Got exception '" + e + "'");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the whole file, parses it, and copies the result into this item. Exceptions are
        /// logged at Info level and reported as false.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            try
            {
                using StreamReader reader = new StreamReader(fileName);
                string thingsRead = reader.ReadToEnd();
                reader.Close();

                CommodityItem newItem = FromXML(thingsRead);
                // An empty file makes FromXML return null, so Set throws on the null source. The
                // catch below then turns that into a false result.
                this.Set(newItem);
            }
            catch (Exception e)
            {
                logger.Info("ReadFile: Got exception '" + e + "'");
                return false;
            }

            return true;
        }

        // static definitions ========================================

        public static string CLASS_NAME = typeof(CommodityItem).ToString();
        /// <summary>
        /// Shared NLog logger named after this class. Every instance's logging, serialization
        /// errors and the test routine write through it.
        /// </summary>
        static Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Self-test that builds items, logs them, and round-trips one through testCommodity.xml in
        /// the current directory. It returns false at the first failing stage.
        /// </summary>
        public static bool Tester()
        {
            var testFile = "testCommodity.xml";
            logger.Info("");

            // ================================
            logger.Info("Tester:1:");
            CommodityItem fi1, fi2, fi3;
            try
            {
                fi1 = new CommodityItem();
                fi2 = CommodityItem.BuildSample(1);
                // fi3 copies fi2 and is then renamed. The later logging shows that fi2 keeps the
                // name "aaa", because the copy holds separate values.
                fi3 = new CommodityItem(fi2);

                fi3.NameValue = "bbb";
            }
            catch (Exception e)
            {
                logger.Error("Tester: Constructor test got ex: " + e);
                return false;
            }

            // ================================
            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(fi2) + "]");

                logger.Info("");
                fi2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.FullRecursion);
                fi3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.NoRecursion);
            }
            catch (Exception e)
            {
                logger.Error("Tester: Logit test got ex: " + e);
                return false;
            }

            // ===========================
            try
            {
                logger.Info("");

                // Writing must come before reading: fi1 starts in the Reset state and only gains
                // fi2's values if the file written here parses.
                if (!fi2.WriteFile(testFile))
                {
                    logger.Info("Tester: WriteFile(" + testFile + ") failed, returning false");
                    return false;
                }
                if (!fi1.ReadFile(testFile))
                {
                    logger.Info("Tester: Read " + testFile + " failed, returning false");
                    return false;
                }

                fi1.Logit(LogLevel.Info, "", "Tester: Read " + testFile + ":", LogDocDepth.FullRecursion);
            }
            catch (Exception e)
            {
                logger.Error("Tester: Read/Write test got ex: " + e);
                return false;
            }

            // ===========================

            logger.Info("Tester: tests completed successfully");

            return true;
        } // end of Tester

        /// <summary>
        /// Values 1, 2 and 3 give items named "aaa", "bbb" and "ccc" whose amount and maximum both
        /// equal the value, with production 2, cost 3 and the Weapon category. Any other value
        /// gives a Reset item.
        /// </summary>
        public static CommodityItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue + "'");

            int fi;
            int ff;
            int pp = 2;
            int cc = 3;
            string cat = COMMOD_WEAPON_CAT;
            CommodityItem result;

            if (aValue == 1)
            {
                string name = "aaa";
                fi = 1;
                ff = 1;
                result = new CommodityItem(name, fi, ff, pp, cc, cat);
            }
            else if (aValue == 2)
            {
                string name = "bbb";
                fi = 2;
                ff = 2;
                result = new CommodityItem(name, fi, ff, pp, cc, cat);
            }
            else if (aValue == 3)
            {
                string name = "ccc";
                fi = 3;
                ff = 3;
                result = new CommodityItem(name, fi, ff, pp, cc, cat);
            }
            else
            {
                result = new CommodityItem();
            }

            return result;
        }

        /// <summary>
        /// Renames the item to "bbb" and always returns true.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mName = bbb");
            mName = "bbb";
            return true;
        }

        /// <summary>
        /// True only for the four support keys Food0, Fuel0, Ammo0 and Chaplain0, matching the
        /// Support case of CatFromName.
        /// </summary>
        internal bool IsSupportItem()
        {
            return this.NameValue == COMMOD_AMMO0 || this.NameValue == COMMOD_FOOD0 || this.NameValue == COMMOD_FUEL0 || this.NameValue == COMMOD_SPIR0;
        }

        /// <summary>
        /// Collects one item per distinct name across all units' Commodities, keeping the first
        /// occurrence found. The result holds the units' own item objects, not copies.
        /// </summary>
        public static CommodityList GetUsedCommodities(List<Unit> aUnitL, bool onlyNeeded)
        {
            List<CommodityItem> result = new List<CommodityItem>();
            foreach (Unit currU in aUnitL)
            {
                foreach (CommodityItem currC in currU.Commodities)
                {
                    // With onlyNeeded, a full item (amount at or above maximum) is skipped before
                    // the duplicate check. So a later, unfilled item with the same name can still
                    // be the one kept.
                    if (currC.AmountValue >= currC.MaxValue && onlyNeeded)
                    {
                        //don't need it, continue;
                        continue;
                    }

                    // The duplicate test is a linear search by name, so the cost grows with the
                    // number of distinct names times the total items.
                    if (result.Find(x => x.mName == currC.mName) == null)
                    {
                        result.Add(currC);
                    }
                }
            }

            // Wraps the list in a CommodityList through its TheListValue property.
            return new CommodityList() { TheListValue = result };
        }

        /// <summary>
        /// Returns a new list of a category's keys ordered by suffix, so index 0 is the any-level
        /// key and index 4 the foreign key. GetNameByCategoryLevel depends on this ordering.
        /// </summary>
        public static List<string> ChoicesFromCat(string aCat)
        {
            List<string> result;

            switch (aCat)
            {
                case COMMOD_ARTY_CAT:
                    result = new List<string> { COMMOD_ARTY_ANY, COMMOD_ARTY_MORTAR, COMMOD_ARTY_FIELD, COMMOD_ARTY_ARTY, COMMOD_ARTY_FOREIGN };
                    break;
                case COMMOD_AIR_CAT:
                    result = new List<string> { COMMOD_AIR_ANY, COMMOD_AIR_AIR1, COMMOD_AIR_AIR2, COMMOD_AIR_AIR3, COMMOD_AIR_FOREIGN };
                    break;
                // Support has only four entries and no any-level or foreign key.
                case COMMOD_SUPPORT_CAT:
                    result = new List<string> { COMMOD_FOOD0, COMMOD_FUEL0, COMMOD_AMMO0, COMMOD_SPIR0 };
                    break;
                case COMMOD_TROOP_CAT:
                    result = new List<string> { COMMOD_TROOP_ANY, COMMOD_TROOP1, COMMOD_TROOP2, COMMOD_TROOP3, COMMOD_TROOP_FOREIGN };
                    break;
                case COMMOD_SPY_CAT:
                    result = new List<string> { COMMOD_SPY_ANY, COMMOD_SPY_SPY1, COMMOD_SPY_SPY2, COMMOD_SPY_SPY3, COMMOD_SPY_FOREIGN };
                    break;
                case COMMOD_SHIP_CAT:
                    result = new List<string> { COMMOD_SHIP_ANY, COMMOD_SHIP_SHIP1, COMMOD_SHIP_SHIP2, COMMOD_SHIP_SHIP3, COMMOD_SHIP_FOREIGN };
                    break;
                case COMMOD_WEAPON_CAT:
                    result = new List<string> { COMMOD_WEAPON_ANY, COMMOD_WEAPON_PISTOL, COMMOD_WEAPON_RIFLE, COMMOD_WEAPON_MG, COMMOD_WEAPON_FOREIGN };
                    break;
                case COMMOD_TRANS_CAT:
                    result = new List<string> { COMMOD_TRANS_ANY, COMMOD_TRANS_JEEP, COMMOD_TRANS_TRUCK, COMMOD_TRANS_HALFTRACK, COMMOD_TRANS_FOREIGN };
                    break;
                case COMMOD_TANK_CAT:
                    result = new List<string> { COMMOD_TANK_ANY, COMMOD_TANK_CAR, COMMOD_TANK_LIGHT, COMMOD_TANK_HEAVY, COMMOD_TANK_FOREIGN };
                    break;
                // Unknown categories, including null, yield an empty list rather than null, so
                // callers can count or append without a null check.
                default:
                    result = new List<string> { };
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps a name key to its category constant by exact, case-sensitive match. For example,
        /// "Tankc2" returns "Tank".
        /// </summary>
        public static string CatFromName(string aName)
        {
            switch (aName)
            {
                case COMMOD_ARTY_MORTAR:
                case COMMOD_ARTY_ANY:
                case COMMOD_ARTY_FIELD:
                case COMMOD_ARTY_ARTY:
                case COMMOD_ARTY_FOREIGN:
                    return COMMOD_ARTY_CAT;

                case COMMOD_FOOD0:
                case COMMOD_FUEL0:
                case COMMOD_AMMO0:
                case COMMOD_SPIR0:
                    return COMMOD_SUPPORT_CAT;

                case COMMOD_AIR_ANY:
                case COMMOD_AIR_AIR1:
                case COMMOD_AIR_AIR2:
                case COMMOD_AIR_AIR3:
                case COMMOD_AIR_FOREIGN:
                    return COMMOD_AIR_CAT;

                case COMMOD_TROOP_ANY:
                case COMMOD_TROOP1:
                case COMMOD_TROOP2:
                case COMMOD_TROOP3:
                case COMMOD_TROOP_FOREIGN:
                    return COMMOD_TROOP_CAT;

                case COMMOD_SPY_ANY:
                case COMMOD_SPY_SPY1:
                case COMMOD_SPY_SPY2:
                case COMMOD_SPY_SPY3:
                case COMMOD_SPY_FOREIGN:
                    return COMMOD_SPY_CAT;

                case COMMOD_SHIP_ANY:
                case COMMOD_SHIP_SHIP1:
                case COMMOD_SHIP_SHIP2:
                case COMMOD_SHIP_SHIP3:
                case COMMOD_SHIP_FOREIGN:
                    return COMMOD_SHIP_CAT;

                case COMMOD_WEAPON_ANY:
                case COMMOD_WEAPON_PISTOL:
                case COMMOD_WEAPON_RIFLE:
                case COMMOD_WEAPON_MG:
                case COMMOD_WEAPON_FOREIGN:
                    return COMMOD_WEAPON_CAT;

                case COMMOD_TRANS_ANY:
                case COMMOD_TRANS_JEEP:
                case COMMOD_TRANS_TRUCK:
                case COMMOD_TRANS_HALFTRACK:
                case COMMOD_TRANS_FOREIGN:
                    return COMMOD_TRANS_CAT;

                case COMMOD_TANK_ANY:
                case COMMOD_TANK_CAR:
                case COMMOD_TANK_LIGHT:
                case COMMOD_TANK_HEAVY:
                case COMMOD_TANK_FOREIGN:
                    return COMMOD_TANK_CAT;

                // Pop, Raw Food, Wood, Ore, Repl Yard, Filled, Unfilled, icon keys and any other
                // string have no category.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Level of this item's own name, using the static table below.
        /// </summary>
        public int GetLevel()
        {
            return GetLevel(NameValue);
        }

        /// <summary>
        /// Returns 1 to 3 for the level keys and 4 for foreign keys. This is a different scale from
        /// the Level stored by CreateEntryList, where "Troop1" is 0.
        /// </summary>
        public static int GetLevel(string aNameValue)
        {
            switch (aNameValue)
            {
                case COMMOD_ARTY_FOREIGN:
                case COMMOD_SHIP_FOREIGN:
                case COMMOD_TROOP_FOREIGN:
                case COMMOD_TRANS_FOREIGN:
                case COMMOD_TANK_FOREIGN:
                case COMMOD_WEAPON_FOREIGN:
                case COMMOD_SPY_FOREIGN:
                case COMMOD_AIR_FOREIGN:
                    return 4;

                case COMMOD_ARTY_MORTAR:
                case COMMOD_SHIP_SHIP1:
                case COMMOD_TROOP1:
                case COMMOD_TRANS_JEEP:
                case COMMOD_TANK_CAR:
                case COMMOD_WEAPON_PISTOL:
                case COMMOD_SPY_SPY1:
                case COMMOD_AIR_AIR1:
                    return 1;

                case COMMOD_ARTY_FIELD:
                case COMMOD_SHIP_SHIP2:
                case COMMOD_TROOP2:
                case COMMOD_TRANS_TRUCK:
                case COMMOD_TANK_LIGHT:
                case COMMOD_WEAPON_RIFLE:
                case COMMOD_SPY_SPY2:
                case COMMOD_AIR_AIR2:
                    return 2;

                case COMMOD_ARTY_ARTY:
                case COMMOD_SHIP_SHIP3:
                case COMMOD_TROOP3:
                case COMMOD_TRANS_HALFTRACK:
                case COMMOD_TANK_HEAVY:
                case COMMOD_WEAPON_MG:
                case COMMOD_SPY_SPY3:
                case COMMOD_AIR_AIR3:
                    return 3;
                // Any-level keys, support keys and unknown names all fall through to 0.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Indexes ChoicesFromCat(Category) by aLevel. In the Weapon category, level 2 gives
        /// "Weapon2". A level at or beyond the list length, or any level when the stored category
        /// is unknown, gives "unknown".
        /// </summary>
        public string GetNameByCategoryLevel(int aLevel)
        {
            var choices = ChoicesFromCat(Category);

            return choices.Count <= aLevel ? "unknown" : choices[aLevel];
        }

        /// <summary>
        /// Tests this item's name with the static check below.
        /// </summary>
        public bool IsAnyLevel()
        {
            return IsAnyLevel(mName);
        }

        /// <summary>
        /// Only the Arty, Troop, Weapon, Trans and Tank any-level keys count here. Spy0, Ship0 and
        /// Air0 return false, which affects the penalties in DetermineGain.
        /// </summary>
        public static bool IsAnyLevel(string aName)
        {
            return aName == COMMOD_ARTY_ANY || aName == COMMOD_TROOP_ANY || aName == COMMOD_WEAPON_ANY || aName == COMMOD_TRANS_ANY || aName == COMMOD_TANK_ANY;
        }

        //output tooltip string
        public string ToExplanation()
        {
            // Repl Yard and Pop show only the amount. Every other name also shows the maximum,
            // labeled as produced, for example "Food0: 3 available, 5 produced".
            if (mName == COMMOD_YARD || mName == COMMOD_POP)
            {
                return mName + ": " + mAmount + " available";
            }
            else
            {
                return mName + ": " + mAmount + " available, " + mMax + " produced";
            }
        }

        /// <summary>
        /// Instance form that passes this item's name to the static overload.
        /// </summary>
        public System.Windows.Shapes.Rectangle GetSquareImage(int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion)
        {
            return GetSquareImage(this.mName, pixSize, aTypeImgName, out aOpacity, aIsSelected, aRdVersion);
        }

        /// <summary>
        /// Wraps the bitmap for aName in a rectangle through RectCanvas.CreateImageRectangle,
        /// passing aTypeImgName as both string arguments.
        /// </summary>
        public static System.Windows.Shapes.Rectangle GetSquareImage(string aName, int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion)
        {
            BitmapImage image = GetSquareBitmap(aName, pixSize, aTypeImgName, out aOpacity, aIsSelected, aRdVersion);

            // A name with no image base name has no bitmap, so the result is null.
            return image == null ? null : RectCanvas.CreateImageRectangle(image, aTypeImgName, aTypeImgName);
        }

        /// <summary>
        /// Instance form that passes this item's name to the static bitmap loader.
        /// </summary>
        public BitmapImage GetSquareBitmap(int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion)
        {
            return GetSquareBitmap(this.mName, pixSize, aTypeImgName, out aOpacity, aIsSelected, aRdVersion);
        }

        /// <summary>
        /// Resolves the relative image path and loads it as an application pack resource. It
        /// returns null when the name has no image.
        /// </summary>
        public static BitmapImage GetSquareBitmap(string aName, int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion)
        {
            string relURI = GetImageRelPath(aName, pixSize, out aOpacity, aIsSelected, aRdVersion);
            if (relURI == null)
            {
                return null;
            }

            string uriString = "pack://application:,,,/" + relURI;

            return new BitmapImage(new Uri(uriString, UriKind.Absolute));
        }

        /// <summary>
        /// Builds "Images/" + base name + optional "sel" + level + "_" + size + ".png". aOpacity is
        /// always set to 1 here.
        /// </summary>
        public static string GetImageRelPath(string aName, int aSize, out double aOpacity, bool aIsSelected, bool aRdVersion)
        {
            aOpacity = 1;

            string imgTypeName;
            int iLevel = 0;

            // This level mapping matches GetLevel for levels 1 to 4. Any-level keys, support keys
            // and icon keys keep level 0.
            if (aName == CommodityItem.COMMOD_TROOP1 || aName == CommodityItem.COMMOD_SPY_SPY1 || aName == CommodityItem.COMMOD_SHIP_SHIP1 || aName == CommodityItem.COMMOD_AIR_AIR1 || aName == CommodityItem.COMMOD_TRANS_JEEP || aName == CommodityItem.COMMOD_WEAPON_PISTOL || aName == CommodityItem.COMMOD_TANK_CAR || aName == CommodityItem.COMMOD_ARTY_MORTAR)
            {
                iLevel = 1;
            }
            else if (aName == CommodityItem.COMMOD_TROOP2 || aName == CommodityItem.COMMOD_SPY_SPY2 || aName == CommodityItem.COMMOD_SHIP_SHIP2 || aName == CommodityItem.COMMOD_AIR_AIR2 || aName == CommodityItem.COMMOD_TRANS_TRUCK || aName == CommodityItem.COMMOD_WEAPON_RIFLE || aName == CommodityItem.COMMOD_TANK_LIGHT || aName == CommodityItem.COMMOD_ARTY_FIELD)
            {
                iLevel = 2;
            }
            else if (aName == CommodityItem.COMMOD_TROOP3 || aName == CommodityItem.COMMOD_SPY_SPY3 || aName == CommodityItem.COMMOD_SHIP_SHIP3 || aName == CommodityItem.COMMOD_AIR_AIR3 || aName == CommodityItem.COMMOD_TRANS_HALFTRACK || aName == CommodityItem.COMMOD_WEAPON_MG || aName == CommodityItem.COMMOD_TANK_HEAVY || aName == CommodityItem.COMMOD_ARTY_ARTY)
            {
                iLevel = 3;
            }
            else if (aName == CommodityItem.COMMOD_TROOP_FOREIGN || aName == CommodityItem.COMMOD_SPY_FOREIGN || aName == CommodityItem.COMMOD_SHIP_FOREIGN || aName == CommodityItem.COMMOD_AIR_FOREIGN || aName == CommodityItem.COMMOD_TANK_FOREIGN || aName == CommodityItem.COMMOD_ARTY_FOREIGN || aName == CommodityItem.COMMOD_TRANS_FOREIGN || aName == CommodityItem.COMMOD_WEAPON_FOREIGN)
            {
                iLevel = 4;
            }

            // The aRdVersion flag picks the alternate base name for the groups that have one.
            imgTypeName = GetImageBaseNameFromTypeSubType(aName, aRdVersion);

            // The "sel" suffix goes before the level digit, so a selected Troop2 at size 32 gives
            // "troopsel2_32.png".
            if (aIsSelected && imgTypeName != null)
            {
                imgTypeName += "sel";
            }

            if (imgTypeName == null)
            {
                //not expected
                return null;
            }

            // Arty3 at size 16 with the alternate variant gives "Images/artyrd3_16.png", and the
            // icon key "anyic" at size 32 gives "Images/anyic0_32.png".
            return @"Images/" + imgTypeName + iLevel + "_" + aSize + ".png";
        }

        /// <summary>
        /// Maps a name key or icon key to the stem of its image file name. It returns null for
        /// anything unlisted, such as Pop or Wood, and that null stops the image lookup.
        /// </summary>
        internal static string GetImageBaseNameFromTypeSubType(string aName, bool aRdVersion)
        {
            switch (aName)
            {
                // Icon and bar keys pass through unchanged as their own base names.
                case "redbar": return "redbar";
                case "greenbar": return "greenbar";
                case "artyic": return "artyic";
                case "anyic": return "anyic";
                case "infic": return "infic";
                case "tankic": return "tankic";
                case "reconic": return "reconic";
                case CommodityItem.COMMOD_FOOD0: return "food";
                case CommodityItem.COMMOD_FUEL0: return "fuel";
                case CommodityItem.COMMOD_AMMO0: return "ammo";
                case CommodityItem.COMMOD_SPIR0: return "bible";
                case CommodityItem.COMMOD_TROOP_ANY:
                case CommodityItem.COMMOD_TROOP1:
                case CommodityItem.COMMOD_TROOP2:
                case CommodityItem.COMMOD_TROOP3:
                case CommodityItem.COMMOD_TROOP_FOREIGN:
                    // Troop, Arty, Trans, Tank and Weapon have an "rd" alternate. Spy, Ship and
                    // Air return the same name for both flag values.
                    return aRdVersion ? "trooprd" : "troop";

                case CommodityItem.COMMOD_SPY_ANY:
                case CommodityItem.COMMOD_SPY_SPY1:
                case CommodityItem.COMMOD_SPY_SPY2:
                case CommodityItem.COMMOD_SPY_SPY3:
                case CommodityItem.COMMOD_SPY_FOREIGN:
                    return aRdVersion ? "spy" : "spy";

                case CommodityItem.COMMOD_SHIP_ANY:
                case CommodityItem.COMMOD_SHIP_SHIP1:
                case CommodityItem.COMMOD_SHIP_SHIP2:
                case CommodityItem.COMMOD_SHIP_SHIP3:
                case CommodityItem.COMMOD_SHIP_FOREIGN:
                    return aRdVersion ? "ship" : "ship";

                case CommodityItem.COMMOD_AIR_ANY:
                case CommodityItem.COMMOD_AIR_AIR1:
                case CommodityItem.COMMOD_AIR_AIR2:
                case CommodityItem.COMMOD_AIR_AIR3:
                case CommodityItem.COMMOD_AIR_FOREIGN:
                    return aRdVersion ? "air" : "air";

                case CommodityItem.COMMOD_ARTY_ANY:
                case CommodityItem.COMMOD_ARTY_MORTAR:
                case CommodityItem.COMMOD_ARTY_FIELD:
                case CommodityItem.COMMOD_ARTY_ARTY:
                case CommodityItem.COMMOD_ARTY_FOREIGN:
                    return aRdVersion ? "artyrd" : "arty";

                case COMMOD_FILLED:
                    return "filled";
                case COMMOD_UNFILLED:
                    return "unfilled";
                case CommodityItem.COMMOD_TRANS_ANY:
                case CommodityItem.COMMOD_TRANS_JEEP:
                case CommodityItem.COMMOD_TRANS_TRUCK:
                case CommodityItem.COMMOD_TRANS_HALFTRACK:
                case CommodityItem.COMMOD_TRANS_FOREIGN:
                    return aRdVersion ? "transrd" : "trans";

                case CommodityItem.COMMOD_TANK_ANY:
                case CommodityItem.COMMOD_TANK_CAR:
                case CommodityItem.COMMOD_TANK_LIGHT:
                case CommodityItem.COMMOD_TANK_HEAVY:
                case CommodityItem.COMMOD_TANK_FOREIGN:
                    return aRdVersion ? "tankcrd" : "tankc";

                case CommodityItem.COMMOD_WEAPON_ANY:
                case CommodityItem.COMMOD_WEAPON_PISTOL:
                case CommodityItem.COMMOD_WEAPON_RIFLE:
                case CommodityItem.COMMOD_WEAPON_MG:
                case CommodityItem.COMMOD_WEAPON_FOREIGN:
                    return aRdVersion ? "weaponrd" : "weapon";

                default: return null;
            }
        }

        /// <summary>
        /// Looks up aType in Utility.Entries by key and returns its display name, or "Unknowns"
        /// when no entry matches.
        /// </summary>
        public static string ToItemName(string aType)
        {
            return Utility.Entries.Find(x => x.Key == aType)?.ProdName ?? "Unknowns";
        }

        /// <summary>
        /// Looks up aType in Utility.Entries and returns the entry's zero-based Level, or 0 when no
        /// entry matches. Not finding the key therefore gives the same result as a level 0 entry.
        /// </summary>
        public static int ToItemLevel(string aType)
        {
            return Utility.Entries.Find(x => x.Key == aType)?.Level ?? 0;
        }

        /// <summary>
        /// Builds a new display table on each call. Level and Row are both zero-based (the level 1
        /// key is 0 and the foreign key is 3), and the any-level key shares level 0 and row 0 with
        /// level 1. Troop, Spy, Ship, Air and Arty use column 0, Tank column 1, Weapon and Support
        /// column 2, and Trans column 3.
        /// </summary>
        public static List<RowColumnCommodityLocation> CreateEntryList()
        {
            var entryList = new List<RowColumnCommodityLocation>
            {
                //Troop Type 1:Recruits;Type 2:Veterans;Type 3:Elites;Type 4:Legionnaires
                new RowColumnCommodityLocation(COMMOD_TROOP_ANY, 0, "any troop", 0, 0),
                new RowColumnCommodityLocation(COMMOD_TROOP1, 0, "Recruits", 0, 0),
                new RowColumnCommodityLocation(COMMOD_TROOP2, 1, "Veterans", 1, 0),
                new RowColumnCommodityLocation(COMMOD_TROOP3, 2  , "Elites", 2, 0),
                new RowColumnCommodityLocation(COMMOD_TROOP_FOREIGN, 3, "Legionnaires", 3, 0),

                //Spy Type 1:Operatives;Type 2:Assassins;Type 3:Saboteurs;Type 4:Master Spies
                new RowColumnCommodityLocation(COMMOD_SPY_ANY, 0, "any spy", 0, 0),
                new RowColumnCommodityLocation(COMMOD_SPY_SPY1, 0, "Operatives", 0, 0),
                new RowColumnCommodityLocation(COMMOD_SPY_SPY2, 1, "Assassins", 1, 0),
                new RowColumnCommodityLocation(COMMOD_SPY_SPY3, 2, "Saboteurs", 2, 0),
                new RowColumnCommodityLocation(COMMOD_SPY_FOREIGN, 3, "Master Spies", 3, 0),

                //Ship Type 1:Destroyers;Type 2:Cruisers;Type 3:Battleships;Type 4:Submarines
                new RowColumnCommodityLocation(COMMOD_SHIP_ANY, 0, "any ship", 0, 0),
                new RowColumnCommodityLocation(COMMOD_SHIP_SHIP1, 0, "Destroyers", 0, 0),
                new RowColumnCommodityLocation(COMMOD_SHIP_SHIP2, 1, "Cruisers", 1, 0),
                new RowColumnCommodityLocation(COMMOD_SHIP_SHIP3, 2, "Battleships", 2, 0),
                new RowColumnCommodityLocation(COMMOD_SHIP_FOREIGN, 3, "Submarines", 3, 0),

                //Aircraft Type 1:Fighters;Type 2:Bombers;Type 3:Jets;Type 4:Helicopters
                new RowColumnCommodityLocation(COMMOD_AIR_ANY, 0, "any aircraft", 0, 0),
                new RowColumnCommodityLocation(COMMOD_AIR_AIR1, 0, "Fighters", 0, 0),
                new RowColumnCommodityLocation(COMMOD_AIR_AIR2, 1, "Bombers", 1, 0),
                new RowColumnCommodityLocation(COMMOD_AIR_AIR3, 2, "Jets", 2, 0),
                new RowColumnCommodityLocation(COMMOD_AIR_FOREIGN, 3, "Helicopters", 3, 0),

                //Artillary Type 1:Mortars;Type 2:Field Guns;Type 3:Artillery;Type 4:Siege Guns
                new RowColumnCommodityLocation(COMMOD_ARTY_ANY, 0, "any arty", 0, 0),
                new RowColumnCommodityLocation(COMMOD_ARTY_MORTAR, 0, "Mortars", 0, 0),
                new RowColumnCommodityLocation(COMMOD_ARTY_FIELD, 1, "Field Guns", 1, 0),
                new RowColumnCommodityLocation(COMMOD_ARTY_ARTY, 2, "Artillery", 2, 0),
                new RowColumnCommodityLocation(COMMOD_ARTY_FOREIGN, 3, "Siege Guns", 3, 0),

                //Tank Type 1:Armored Cars;Type 2:Light Tanks;Type 3:Heavy Tanks;Type 4:Land Battleships
                new RowColumnCommodityLocation(COMMOD_TANK_ANY, 0, "any tank", 0, 1),
                new RowColumnCommodityLocation(COMMOD_TANK_CAR, 0, "Armored Cars", 0, 1),
                new RowColumnCommodityLocation(COMMOD_TANK_LIGHT, 1, "Light Tanks", 1, 1),
                new RowColumnCommodityLocation(COMMOD_TANK_HEAVY, 2, "Heavy Tanks", 2, 1),
                new RowColumnCommodityLocation(COMMOD_TANK_FOREIGN, 3, "Land Battleships", 3, 1),

                //Weapon Type 1:Pistols;Type 2:Rifles;Type 3:Machine Guns;Type 4:Rockets
                new RowColumnCommodityLocation(COMMOD_WEAPON_ANY, 0, "any weapon", 0, 2),
                new RowColumnCommodityLocation(COMMOD_WEAPON_PISTOL, 0, "Pistols", 0, 2),
                new RowColumnCommodityLocation(COMMOD_WEAPON_RIFLE, 1 , "Rifles", 1, 2),
                new RowColumnCommodityLocation(COMMOD_WEAPON_MG, 2 , "Machine Guns", 2, 2),
                new RowColumnCommodityLocation(COMMOD_WEAPON_FOREIGN, 3, "Rockets", 3, 2),

                //Trans Type 1:JEEPs;Type 2:Trucks;Type 3:Halftracks;Type 4:All Terrains
                new RowColumnCommodityLocation(COMMOD_TRANS_ANY, 0, "any trans", 0, 3),
                new RowColumnCommodityLocation(COMMOD_TRANS_JEEP, 0, "JEEPs", 0, 3),
                new RowColumnCommodityLocation(COMMOD_TRANS_TRUCK, 1 , "Trucks", 1, 3),
                new RowColumnCommodityLocation(COMMOD_TRANS_HALFTRACK, 2 , "Halftracks", 2, 3),
                new RowColumnCommodityLocation(COMMOD_TRANS_FOREIGN, 3 , "All Terrains", 3, 3),

                //Support Type 1:Food;Type 2:Fuel;Type 3:Ammo;Type 4:Morale
                new RowColumnCommodityLocation(COMMOD_FOOD0, 0, "Food", 0, 2),
                new RowColumnCommodityLocation(COMMOD_FUEL0, 0, "Fuel", 0, 2),
                new RowColumnCommodityLocation(COMMOD_AMMO0, 0, "Ammo", 0, 2),
                new RowColumnCommodityLocation(COMMOD_SPIR0, 0, "Morale", 0, 2),
            };

            // The caller owns the returned list; changing it has no effect on later calls, since
            // each call builds a new one.
            return entryList;
        }
    }
}
