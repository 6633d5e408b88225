/*
 * BonusItem pairs a bonus kind with an amount. It builds lists of these items from unit groupings
 * and from front-line units, folds a list into one combat modifier, and turns a list into WPF list
 * box entries. Side bonuses come from groupings of at least three units, with the size capped at 5
 * and only the largest grouping of each type kept. Front-line bonuses are counts of units that
 * carry a unity star or a recognised support commodity. GetBonusSum and the tooltip text both use
 * the same tier table to turn a count into an advantage. Items are mutable, and the merge steps
 * raise Amt in place on items already in the list.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ProvisioningLib
{
    public class BonusItem
    {

        //-----------------------------------------------------------
        // Nested types

        public enum Bonus
        {
            /// <summary>
            /// The first four values come from unit groupings, FOOD to SPIRITUAL from support
            /// commodities, and UNITY from unity stars. BLANK shows as "---" with an empty tooltip.
            /// NONE is both the default and the marker GetSupportBonus returns for a name that is
            /// not in its table.
            /// </summary>
            ARTY_STRIKE
            , ARMOR_PUNCH
            , INF_SHIELD
            , RECON_SCREEN
            , FOOD
            , AMMO
            , FUEL
            , SPIRITUAL
            , UNITY
            , BLANK
            , NONE
        }

        //-----------------------------------------------------------
        // Data

        public Bonus BonusType;
        /// <summary>
        /// For the four unit-group types this is the grouping size, capped at 5. For UNITY and the
        /// support types it is how many front-line units supplied that bonus.
        /// </summary>
        public int Amt;

        //-----------------------------------------------------------
        // Constructor

        public BonusItem()
        {
            // A default item of NONE with 0 adds nothing in GetBonusSum and gives 0 from
            // ToBonusAmt.
            BonusType = Bonus.NONE;
            Amt = 0;
        }

        public BonusItem(Bonus aBonusType, int aAmt)
        {
            BonusType = aBonusType;
            Amt = aAmt;
        }

        //-----------------------------------------------------------
        // Methods

        public override string ToString()
        {
            // Debug format, for example "BonusType=FOOD, Amt=2".
            return "BonusType=" + BonusType.ToString() 
                + ", Amt=" + Amt.ToString();
        }

        /// <summary>
        /// The four unit-group types return the raw Amt, not the tiered value, and set aToAll true.
        /// FOOD and AMMO return a flat 1 with aToAll false.
        /// </summary>
        public int ToBonusAmt(out bool aToAll)
        {
            switch (BonusType)
            {
                case Bonus.ARTY_STRIKE:
                    aToAll = true;
                    return Amt;
                case Bonus.ARMOR_PUNCH:
                    aToAll = true;
                    return Amt;
                case Bonus.INF_SHIELD:
                    aToAll = true;
                    return Amt;
                case Bonus.RECON_SCREEN:
                    aToAll = true;
                    return Amt;
                case Bonus.FOOD:
                case Bonus.AMMO:
                    aToAll = false;
                    return 1;
            }

            // Every path must assign the out parameter, so types not listed above, such as FUEL,
            // SPIRITUAL and UNITY, end here with 0 and false.
            aToAll = false;
            return 0;
        }


        /// <summary>
        /// Creates a BonusItem from a UnitGrouping
        /// displays only maximum of 5
        /// </summary>
        /// <param name="ug"></param>
        /// <returns></returns>
        public static BonusItem FromGrouping(UnitGrouping ug)
        {
            Bonus bonus;
            // Only ARTY, INF, RECON and TANK map to a bonus. Any other group type returns null, so
            // callers must check the result.
            switch (ug.GroupType)
            {
                case Unit.UnitType.ARTY:
                    bonus = Bonus.ARTY_STRIKE;
                    break;
                case Unit.UnitType.INF:
                    bonus = Bonus.INF_SHIELD;
                    break;
                case Unit.UnitType.RECON:
                    bonus = Bonus.RECON_SCREEN;
                    break;
                case Unit.UnitType.TANK:
                    bonus = Bonus.ARMOR_PUNCH;
                    break;
                default:
                    return null;
            }

            int amt;
            // The amount is capped: a grouping of 7 units gives Amt 5, and a grouping of 3 gives
            // Amt 3.
            if (ug.UnitIndexes.Count > 5) amt = 5;
            else amt = ug.UnitIndexes.Count;
                

            return new BonusItem(bonus, amt);
        }

        // search frontline for unity star bonuses
        public static List<BonusItem> GetUnitBonuses(List<Unit> aFrontLine)
        {
            List<BonusItem> bonuses = new List<BonusItem>();
            BonusItem item;

            // Each unit can add at most one to UNITY and one to a support type. Because items are
            // merged by type through Find, the list holds at most one item per type. For example,
            // two starred units and one AMMO holder give UNITY 2 and AMMO 1.
            foreach (Unit unit in aFrontLine)
            {
                // Any positive result counts this unit once, whatever the value.
                if (unit.HasUnityStar() > 0)
                {
                    // add to bonus item
                    item = bonuses.Find(x => x.BonusType == Bonus.UNITY);
                    if (item != null) item.Amt++;
                    else bonuses.Add(new BonusItem(Bonus.UNITY, 1));

                }

                // check for support units
                CommodityItem support = unit.Commodities.GetCategory(CommodityItem.COMMOD_SUPPORT_CAT);
                if (support != null)
                {
                    // A support commodity whose name is not in GetSupportBonus's table gives NONE
                    // and is skipped.
                    Bonus bonType = GetSupportBonus(support.NameValue);
                    if (bonType != Bonus.NONE)
                    {
                        item = bonuses.Find(x => x.BonusType == bonType);
                        if (item != null) item.Amt++;
                        else bonuses.Add(new BonusItem(bonType, 1));
                    }
                }
            }

            return bonuses;
        }

        public static Bonus GetSupportBonus(string aName)
        {
            // The switch compares against constant strings. A null name takes the default branch
            // and gives NONE.
            switch (aName)
            {
                case CommodityItem.COMMOD_AMMO0:
                    return Bonus.AMMO;
                case CommodityItem.COMMOD_FOOD0:
                    return Bonus.FOOD;
                case CommodityItem.COMMOD_FUEL0:
                    return Bonus.FUEL;
                case CommodityItem.COMMOD_SPIR0:
                    return Bonus.SPIRITUAL;
                default:
                    return Bonus.NONE;
            }
        }

        //-----------------------------------------------------------
        // side unit bonus cards

        /// <summary>
        /// Creates BonusItems from a list of UnitGroupings
        /// with only one of each key
        /// </summary>
        /// <param name="aGroupings"></param>
        /// <returns></returns>
        public static List<BonusItem> GetSideBonuses(List<UnitGrouping> aGroupings)
        {
            List<BonusItem> bonuses = new List<BonusItem>();

            foreach (UnitGrouping item in aGroupings)
            {
                // only retain those three or better
                if (item.UnitIndexes.Count >= 3)
                {
                    BonusItem bonus = FromGrouping(item);
                    if (bonus != null)
                    {
                        // The list has at most one match, because only one item per type is kept.
                        // A larger amount replaces it and moves the new item to the end of the
                        // list. A tie keeps the item seen first.
                        List<BonusItem> list = bonuses.FindAll(x => x.BonusType == bonus.BonusType);
                        if (list.Count < 1)
                            // looks legit so add it
                            bonuses.Add(bonus);
                        else if (bonus.Amt > list[0].Amt)
                        {
                            // this is highest seen so far so replace it
                            bonuses.Remove(list[0]);
                            bonuses.Add(bonus);
                        }
                    }
                }
            }

            return bonuses;
        }

        /// <summary>
        /// get overall bonus from bonuses
        /// </summary>
        /// <param name="aBonuses"></param>
        /// <returns></returns>
        public static int GetBonusSum(List<BonusItem> aBonuses, bool aIsAttacking)
        {
            int sum = 0;
            int amt;
            // Armor and artillery count only when attacking, and infantry and recon only when
            // defending. Other types add nothing. For example, ARMOR_PUNCH 3 with INF_SHIELD 5
            // gives 4 when attacking and 8 when defending.
            foreach (BonusItem item in aBonuses)
            {
                switch (item.BonusType)
                {
                    case BonusItem.Bonus.ARMOR_PUNCH:
                        amt = GetBonusAmt(item.Amt);
                        if (aIsAttacking) sum += amt;
                        break;
                    case BonusItem.Bonus.ARTY_STRIKE:
                        amt = GetBonusAmt(item.Amt);
                        if (aIsAttacking) sum += amt;
                        break;
                    case BonusItem.Bonus.INF_SHIELD:
                        amt = GetBonusAmt(item.Amt);
                        if (!aIsAttacking) sum += amt;
                        break;
                    case BonusItem.Bonus.RECON_SCREEN:
                        amt = GetBonusAmt(item.Amt);
                        if (!aIsAttacking) sum += amt;
                        break;
                }
            }

            return sum;
        }

        private static int GetBonusAmt(int aAmt)
        {
            // Tier table: an amount of 3 gives 4, an amount of 4 gives 6, and every other value,
            // including the cap of 5, gives 8.
            switch (aAmt)
            {
                case 3:
                    return 4;
                case 4:
                    return 6;
                default:
                    return 8;
            }

        }

        public static List<ListBoxItem> LoadBonusList(List<BonusItem> aBonuses)
        {
            // Each bonus becomes one entry, with its name as the content and its description as
            // the tooltip. Because this creates WPF controls, it has to run on a thread that can
            // own them.
            List<ListBoxItem> items = new List<ListBoxItem>();

            foreach (BonusItem bonus in aBonuses)
            {
                ListBoxItem item = new ListBoxItem() {
                    Content = bonus.ToNameString(), ToolTip = bonus.ToDescString(), FontSize = 24 };
                items.Add(item);
            }

            return items;
        }

        private string ToNameString()
        {
            // Unit-group types put the amount after the label, as in "Armor Punch 4". Count-based
            // types put it first, as in "2 Ammo". NONE ends up as "Unknown 0".
            string str = "Unknown";
            switch (BonusType)
            {
                case Bonus.ARMOR_PUNCH:
                    str = "Armor Punch";
                    break;
                case Bonus.ARTY_STRIKE:
                    str = "Artillery Strike";
                    break;
                case Bonus.INF_SHIELD:
                    str = "Infantry Shield";
                    break;
                case Bonus.RECON_SCREEN:
                    str = "Recon Screen";
                    break;
                case Bonus.AMMO:
                    return Amt.ToString() + " Ammo";
                case Bonus.FOOD:
                    return Amt.ToString() + " Food";
                case Bonus.FUEL:
                    return Amt.ToString() + " Fuel";
                case Bonus.SPIRITUAL:
                    return Amt.ToString() + " Spiritual";
                case Bonus.UNITY:
                    return Amt.ToString() + " Unity Star";
                case Bonus.BLANK:
                    return "---";
            }
            return str + " " + Amt.ToString();
        }

        private string ToDescString()
        {
            // Unit-group descriptions show the tiered advantage, not the raw Amt, so an Amt of 4
            // reads "6 attack advantage". NONE returns "Unknown".
            string str = "Unknown";
            int amt;

            switch (BonusType)
            {
                case Bonus.ARMOR_PUNCH:
                    amt = GetBonusAmt(Amt);
                    str = "All front line units get " + amt.ToString()
                        + " attack advantage";
                    break;
                case Bonus.ARTY_STRIKE:
                    amt = GetBonusAmt(Amt);
                    str = "All front line units get " + amt.ToString()
                        + " attack advantage";
                    break;
                case Bonus.INF_SHIELD:
                    amt = GetBonusAmt(Amt);
                    str = "All front line units get " + amt.ToString()
                        + " defense advantage";
                    break;
                case Bonus.RECON_SCREEN:
                    amt = GetBonusAmt(Amt);
                    str = "All front line units get " + amt.ToString()
                        + " defense advantage";
                    break;
                case Bonus.AMMO:
                    return "Holding unit gets +4 attack and defense advantage";
                case Bonus.FOOD:
                    return "Holding unit gets +4 attack and defense advantage";
                case Bonus.FUEL:
                    return "Holding unit gets +4 attack and defense advantage";
                case Bonus.SPIRITUAL:
                    return "Holding unit gets +4 attack and defense advantage";
                case Bonus.UNITY:
                    return "Holding unit gets attack and defense bonus by level";
                case Bonus.BLANK:
                    return "";
            }
            return str;
        }
    }
}
