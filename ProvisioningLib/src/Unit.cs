/*
 * Models one game unit: its type, map area, owner, alive and suppressed flags, a weight, and two
 * commodity lists (held and desired). Units are built from a UnitRangeItem template:
 * DetermineNewUnitType copies the template's commodity items into a list, and SetupUnitByCommodity
 * and CreateSpecificUnit build on it. The remaining members read that commodity list to get gain,
 * hit points, attack and defense strength and weight, to draw a WPF card for a local unit, and to
 * write log text. Shared game state comes from Utility.Work, Utility.UnitRange and Utility.rnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using NLog;

using Point = System.Drawing.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using System.Windows.Controls;
using WpfGameLib;

namespace ProvisioningLib
{
    public class Unit
    {
        public enum UnitType { RECON, INF, TANK, ARTY, SPY, SHIP, AIR, ANY };

        /// <summary>
        /// Screen position as a System.Drawing.Point, not a WPF point; the constructors copy it by
        /// its X and Y.
        /// </summary>
        public Point mScreenLoc;
        public Unit.UnitType UType;
        public Area MapArea;
        public CommodityList Commodities;
        /// <summary>
        /// Starts as a separate copy of Commodities in the constructors and is rebuilt from
        /// Commodities by SetupUnitByCommodity.
        /// </summary>
        public CommodityList DesiredCommodities;
        /// <summary>
        /// Background grid position, kept alongside the screen location; constructors copy it by X
        /// and Y.
        /// </summary>
        public Point mBgRowCol;
        public bool IsAlive;
        public Utility.Side Owner;
        /// <summary>
        /// Starts at 0 and is only recomputed by SetWeight.
        /// </summary>
        public Int32 Weight;
        public bool IsSuppressed;

        /// <summary>
        /// A default unit is a live LOCAL tank with no commodities, no suppression, an UNKNOWN
        /// owner and zero weight.
        /// </summary>
        public Unit() {
            this.mScreenLoc = new Point(0, 0);
            this.UType = UnitType.TANK;
            this.MapArea = Area.LOCAL;
            this.Commodities = new CommodityList();
            this.DesiredCommodities = new CommodityList();
            this.mBgRowCol = new Point(0, 0);
            this.IsAlive = true;
            this.IsSuppressed = false;
            this.Owner = Utility.Side.UNKNOWN;
            this.Weight = 0;
        }

        /// <summary>
        /// Both lists are built from aCommodities, so held and desired commodities start out equal
        /// but are separate list objects.
        /// </summary>
        public Unit(Point aScreenLoc, Point aBgRowCol, UnitType aType, Area aArea, CommodityList aCommodities, Utility.Side aOwner) {
            this.mScreenLoc = new Point(aScreenLoc.X, aScreenLoc.Y);
            this.UType = aType;
            this.MapArea = aArea;
            this.Commodities = new CommodityList(aCommodities);
            this.DesiredCommodities = new CommodityList(aCommodities);
            this.mBgRowCol = new Point(aBgRowCol.X, aBgRowCol.Y);
            this.IsAlive = true;
            this.IsSuppressed = false;
            this.Owner = aOwner;
            this.Weight = 0;
        }

        /// <summary>
        /// Copies every field, including IsAlive and Weight; both commodity lists are rebuilt as
        /// new CommodityList objects from the source's lists.
        /// </summary>
        public Unit(Unit aFrom) {
            this.mScreenLoc = new Point(aFrom.mScreenLoc.X, aFrom.mScreenLoc.Y);
            this.UType = aFrom.UType;
            this.MapArea = aFrom.MapArea;
            this.Commodities = new CommodityList(aFrom.Commodities);
            this.DesiredCommodities = new CommodityList(aFrom.DesiredCommodities);
            this.mBgRowCol = new Point(aFrom.mBgRowCol.X, aFrom.mBgRowCol.Y);
            this.IsAlive = aFrom.IsAlive;
            this.IsSuppressed = aFrom.IsSuppressed;
            this.Owner = aFrom.Owner;
            this.Weight = aFrom.Weight;
        }

        /// <summary>
        /// Commodities may be null here and prints as "null", so this stays usable for logging a
        /// partly built unit.
        /// </summary>
        public override string ToString() {
            return "UType=" + this.UType.ToString() + ", Owner=" + this.Owner.ToString() +
              ", Comm=[" + (this.Commodities?.ToDescString() ?? "null") + "]" + ", IsSupp=" + this.IsSuppressed.ToString() +
              ", IsAlive=" + this.IsAlive.ToString();
        }

        public string ToTooltipStr() {
            return this.UType.ToString() + " - " + this.Commodities.ToDescString();
        }

        public string ToTroopTypeStr() {
            return this.UType.ToString();
        }

        /// <summary>
        /// Only TANK, INF, ARTY and SPY have a base name. In LOCAL it is the type's own name, and
        /// in STRATEGIC it is "wood" for all four. Every other type returns null, so callers must
        /// handle a null result.
        /// </summary>
        internal static string GetImageBaseNameFromTypeSubType(Area aArea, Unit.UnitType aType) {
            string basename;

            switch (aType) {
              case Unit.UnitType.TANK:
                basename = (aArea == Area.LOCAL) ? "tank" : "wood";
                break;
              case Unit.UnitType.INF:
                basename = (aArea == Area.LOCAL) ? "inf" : "wood";
                break;
              case Unit.UnitType.ARTY:
                basename = (aArea == Area.LOCAL) ? "arty" : "wood";
                break;
              case Unit.UnitType.SPY:
                basename = (aArea == Area.LOCAL) ? "spy" : "wood";
                break;
              default:
                basename = null;
                break;
            }

            return basename;
        }


        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Draws a 600 by 300 unit card. A full-size background picture for the unit type goes
        /// under one row per commodity item. Non-support items go on the left and support items on
        /// the right. Each row has the item's icon and then one pip per point of MaxValue, filled
        /// up to AmountValue. The grid is returned as a rectangle painted with a VisualBrush.
        /// </summary>
        public Rectangle CreateLocalUnitRect(int aRow, int aCol) {
            int height = 300;
            int width = 600;

            Grid grid = new Grid { Height = height, Width = width, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };

            // Create Rows
            for (int i = 0; i < 7; i++) {
                // The top row is 36 high and the six others are 44, so 36 + 6 × 44 = 300, the full
                // card height. Row 0 stays free, because item rows start at 1.
                if (i == 0) {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36.0d) });
                } else {
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(44.0d) });
                }
            }

            List<int> widths = new List<int>() {
                102, 42, 22, 22, 22, 22, 22,
                         22, 22 , 42, 42, 22, 22, 22,
                         22, 22, 22, 108
                };
            // Create Columns
            foreach (int i in widths) {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(i) });
            }

            // The brush is set to draw the grid at its own size, from the top-left corner, once,
            // with no stretching or tiling.
            VisualBrush vbGrid = RectCanvas.CreateVisualBrush(grid);

            vbGrid.Stretch = Stretch.None;
            vbGrid.Viewport = new Rect(0, 0, grid.Width, grid.Height);
            vbGrid.ViewportUnits = BrushMappingMode.Absolute;
            vbGrid.TileMode = TileMode.None;

            string imageRelPath;
            switch (this.UType) {
              // INF and any other type not listed here fall to the default infantry picture.
              case Unit.UnitType.ANY:
                imageRelPath = @"Images\any1_300.png";
                break;
              case Unit.UnitType.AIR:
                imageRelPath = @"Images\air1_300.png";
                break;
              case Unit.UnitType.ARTY:
                imageRelPath = @"Images\arty1_300.png";
                break;
              case Unit.UnitType.RECON:
                imageRelPath = @"Images\recon1_300.png";
                break;
              case Unit.UnitType.TANK:
                imageRelPath = @"Images\tank1_300.png";
                break;
              case Unit.UnitType.SPY:
                imageRelPath = @"Images\spy1_300.png";
                break;
              case Unit.UnitType.SHIP:
                imageRelPath = @"Images\ship1_300.png";
                break;
              default:
                imageRelPath = @"Images\inf1_300.png";
                break;
            }

            // The image is loaded as an application resource through a pack URI and spans every
            // column and all 7 rows, so it sits behind the icons and pips added later.
            Rectangle backgroundRect = RectCanvas.CreateImageRectangle(new BitmapImage(new Uri(@"pack://application:,,,/" + imageRelPath)), "basert", "basert");
            grid.Children.Add(backgroundRect);
            Grid.SetColumn(backgroundRect, 0);
            Grid.SetColumnSpan(backgroundRect, widths.Count);
            Grid.SetRow(backgroundRect, 0);
            Grid.SetRowSpan(backgroundRect, 7);

            CommodityList cl = this.Commodities;
            // first gain leaders and specialists
            List<string> gainLeadersUsed = new List<string>();
            List<string> gainMinusLeadersUsed = new List<string>();
            // Items whose icon bitmap comes back null are skipped completely and take no row, so
            // later items move up.
            for (int i = 0; i < cl.GetCount(); i++) {
                var usedList = gainLeadersUsed;
                var ci = cl[i];
                CommodityItem existing2 = this.DesiredCommodities.GetCategory(ci.Category);
                bool showSupport = false;
                double opacity;
                BitmapImage bitmap = CommodityItem.GetSquareBitmap(ci.NameValue, 40, "commod_" + i.ToString(), out opacity, false, showSupport);
                if (bitmap != null) {
                    Rectangle rect = RectCanvas.CreateImageRectangle(bitmap, "comrt_" + i.ToString(), "comrt_" + i.ToString());
                    // Non-support items put their icon in column 1 and their pips from column 2.
                    // Support items use column 10 for the icon and pips from column 11. The row is
                    // the count of items already placed on that side, including this one, so the
                    // first item on each side goes to row 1.
                    int firstPipCol = 2;
                    if (ci.IsSupportItem()) {
                        gainMinusLeadersUsed.Add(ci.NameValue);
                        usedList = gainMinusLeadersUsed;
                        firstPipCol = 11;
                    } else {
                        gainLeadersUsed.Add(ci.NameValue);
                    }
                    grid.Children.Add(rect);
                    Grid.SetColumn(rect, firstPipCol - 1);
                    Grid.SetColumnSpan(rect, 1);
                    Grid.SetRow(rect, usedList.Count);
                    Grid.SetRowSpan(rect, 1);

                    // Example: MaxValue 4 and AmountValue 3 give filled pips in columns 2, 3 and 4
                    // and an unfilled pip in column 5. The names join i × 20 with j, so item 1,
                    // pip 3 is named "fill_203".
                    for (int j = 0; j < ci.MaxValue; j++) {
                        BitmapImage i2;
                        if (j < ci.AmountValue) {
                            i2 = CommodityItem.GetSquareBitmap(CommodityItem.COMMOD_FILLED, 40, "fill_" + (i * 20).ToString() + j.ToString(), out opacity, false, false);
                        } else {
                            i2 = CommodityItem.GetSquareBitmap(CommodityItem.COMMOD_UNFILLED, 40, "unfill_" + (i * 20).ToString() + j.ToString(), out opacity, false, false);
                        }
                        if (i2 != null) {
                            Rectangle rect2 = RectCanvas.CreateImageRectangle(i2, "fillrt_" + (i * 20).ToString() + j.ToString(), "fillrt_" + (i * 20).ToString() + j.ToString());
                            grid.Children.Add(rect2);
                            Grid.SetColumn(rect2, firstPipCol + j);
                            Grid.SetColumnSpan(rect2, 1);
                            Grid.SetRow(rect2, usedList.Count);
                            Grid.SetRowSpan(rect2, 1);
                        }
                    }
                }
            }

            // The name and tag hold the board row and column. For row 2, column 5 the name is
            // "bmaptag_2_5" and the tag is "bmapname_2_5".
            string buttonTag = "bmapname_" + aRow.ToString() + "_" + aCol.ToString();
            string buttonName = "bmaptag_" + aRow.ToString() + "_" + aCol.ToString();
            return RectCanvas.CreateImageRectangle(vbGrid, (int)grid.Width, (int)grid.Height, buttonName, buttonTag);
        }

        /// <summary>
        /// Checks a fixed set of categories in turn: Troop, Spy, Ship, Air, Weapon, Trans and Tank.
        /// Each one found passes the shared running totals to DetermineGain, together with that
        /// category's three level names. The total is returned and the minus total comes back
        /// through aMinus. Missing categories add nothing, so a unit with none of them returns 0
        /// and sets aMinus to 0.
        /// </summary>
        public int UnitGain(out int aMinus) {
            int gainTotal = 0;
            aMinus = 0;

            CommodityItem ci;
            ci = this.Commodities.GetCategory("Troop");
            if (ci != null) {
                ci.DetermineGain(ref gainTotal, ref aMinus, "Troop2", "Troop3", "Troop4", ci.NameValue);
            }

            ci = this.Commodities.GetCategory("Spy");
            if (ci != null) {
                ci.DetermineGain(ref gainTotal, ref aMinus, "Spy2", "Spy3", "Spy4", ci.NameValue);
            }

            ci = this.Commodities.GetCategory("Ship");
            if (ci != null) {
                ci.DetermineGain(ref gainTotal, ref aMinus, "Ship2", "Ship3", "Ship4", ci.NameValue);
            }

            ci = this.Commodities.GetCategory("Air");
            if (ci != null) {
                ci.DetermineGain(ref gainTotal, ref aMinus, "Air2", "Air3", "Air4", ci.NameValue);
            }

            ci = this.Commodities.GetCategory("Weapon");
            if (ci != null) {
                ci.DetermineGain(ref gainTotal, ref aMinus, "Weapon2", "Weapon3", "Weapon4", ci.NameValue);
            }

            ci = this.Commodities.GetCategory("Trans");
            if (ci != null) {
                ci.DetermineGain(ref gainTotal, ref aMinus, "Trans2", "Trans3", "Trans4", ci.NameValue);
            }


            // Tank's level names use the "Tankc" prefix instead of the category name itself.
            ci = this.Commodities.GetCategory("Tank");
            if (ci != null) {
                ci.DetermineGain(ref gainTotal, ref aMinus, "Tankc2", "Tankc3", "Tankc4", ci.NameValue);
            }

            return gainTotal;
        }

        /// <summary>
        /// The text is filtered by aLevel, but the log entry is always written at Info level.
        /// </summary>
        public static void LogitInfo(List<Unit> aList, LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
            string str = Unit.ListLogitInfoToString(aList, aLevel, aIndent, aHeader, aDepth);
            logger.Log(LogLevel.Info, str);
        }

        /// <summary>
        /// Returns "" when aLevel is not enabled for this logger. MINIMUM gives a single header
        /// line with the item count and lists no units. Other depths list each unit one step lower:
        /// HIGH stays HIGH, MEDIUM becomes LIGHT and LIGHT becomes MINIMUM. Any other depth value
        /// prints "unknown" for each unit.
        /// </summary>
        public static string ListLogitInfoToString(List<Unit> aList, LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) {
                return "";
            }

            StringBuilder sb = new StringBuilder();
            if (aDepth == IdLibrary.LogDocDepth.MINIMUM) {
                sb.Append(aIndent + aHeader + " " + "UnitList. , item count=" + aList.Count.ToString() + ":");
            } else {
                sb.AppendLine();
                sb.AppendLine(aIndent + aHeader + " UnitList. item count=" + aList.Count.ToString() + " (" + aDepth.ToString() + "):");
                for (int i = 0; i < aList.Count; i++) {
                    string str;
                    switch (aDepth) {
                      case IdLibrary.LogDocDepth.HIGH:
                        str = aList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
                        break;
                      case IdLibrary.LogDocDepth.MEDIUM:
                        str = aList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", IdLibrary.LogDocDepth.LIGHT);
                        break;
                      case IdLibrary.LogDocDepth.LIGHT:
                        str = aList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", IdLibrary.LogDocDepth.MINIMUM);
                        break;
                      default:
                        str = "unknown";
                        break;
                    }
                    sb.AppendLine(str);
                }
                sb.Append(aIndent + "    " + "End of UnitList");
            }
            return sb.ToString();
        }

        public void Logit(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
            string str = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, str);
        }

        /// <summary>
        /// At MINIMUM the unit is a single line using ToString. Other depths print the fields over
        /// several lines, showing the commodity lists only as counts, or "null".
        /// </summary>
        public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) {
                return "";
            }

            StringBuilder sb = new StringBuilder();
            if (aDepth == IdLibrary.LogDocDepth.MINIMUM) {
                sb.Append(aIndent + aHeader + " " + ToString());
            } else {
                sb.AppendLine(aIndent + aHeader + " " + "Utility (" + aDepth.ToString() + "):");
                sb.AppendLine(aIndent + "    " + "mScreenLoc=" + mScreenLoc.ToString() + ", UType=" + UType.ToString() + ", MapArea=" + MapArea.ToString()
                    + ", Commodities=" + (Commodities == null ? "null" : "[" + this.Commodities.GetCount().ToString() + "]")
                    + ", DesiredCommodities=" + (this.DesiredCommodities == null ? "null" : "[" + this.DesiredCommodities.GetCount().ToString() + "]"));
                sb.AppendLine(aIndent + "    " + "mBgRowCol=" + mBgRowCol.ToString() + ", IsAlive=" + IsAlive.ToString()
                    + ", MapArea=" + MapArea.ToString()
                    + ", Owner=" + Owner.ToString() + ", Weight=" + Weight.ToString() + ", IsSuppressed=" + IsSuppressed.ToString());
                sb.AppendLine(aIndent + "    " + "End of Unit");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The unit type is set from the commodity's category before any check. For an unknown
        /// category, UType is left as ANY and false is returned with the commodities untouched.
        /// Otherwise the matching template's items are added to Commodities, and DesiredCommodities
        /// is replaced with a copy of the result. The type returned by DetermineNewUnitType is not
        /// used here, so UType stays the one mapped from the category.
        /// </summary>
        public bool SetupUnitByCommodity(CommodityItem aCommodity, bool aAllowUpgrade) {
            this.UType = GetUnitTypeFromCategory(aCommodity.Category);
            if (this.UType == UnitType.ANY) {
                return false;
            }
            UnitRangeItem uri = Utility.UnitRange.GetUnitType(this.UType);
            Unit.DetermineNewUnitType(Commodities, aCommodity, uri, aAllowUpgrade);
            DesiredCommodities = new CommodityList(Commodities);
            return true;
        }

        /// <summary>
        /// Counts only items that are neither any-level nor support items. Example: items at 3 of 4
        /// and 2 of 2 return 5 and set aMax to 6. An empty list gives 0 and 0.
        /// </summary>
        public int GetCurrentHitPoints(out int aMax) {
            int amount = 0;
            int maxamt = 0;
            foreach (var it in this.Commodities) {
                if(!it.IsAnyLevel()) {
                    if(!it.IsSupportItem()) {
                        amount += it.AmountValue;
                        maxamt += it.MaxValue;
                    }
                }
            }
            aMax = maxamt;
            return amount;
        }


        /// <summary>
        /// Adds a fresh copy of each template item to cl. When aStartingCi is given, the first
        /// template item takes its name. The upgrade and the zeroing below act on cl as a whole, so
        /// items already in cl before the call are affected too. Returns the template's unit type.
        /// </summary>
        public static UnitType DetermineNewUnitType(CommodityList cl, CommodityItem aStartingCi, UnitRangeItem uri, bool aAllowUpgrade) {
            UnitType uriUt = uri.UTypeValue;
            for(int i =0; i < uri.CommoditiesValue.GetCount(); i++) {
                CommodityItem orig = uri.CommoditiesValue[i];
                CommodityItem itm_i = new CommodityItem(orig);
                if (i == 0 && aStartingCi != null) {
                    itm_i.NameValue = aStartingCi.NameValue;
                }
                cl.AddItem(itm_i);
            }
            // With an upgrade allowed, the first item in the list gets a random name from those
            // the current tech list offers in its category.
            if (cl.GetCount() > 0 & aAllowUpgrade) {
                CommodityItem itm_0 = cl[0];
                itm_0.NameValue = Utility.Work.CurrentTechL.GetRandomOfAvailableInCategory(itm_0.Category);
            }
            // Any item whose tech name is any-level has its amount set to 0, so it shows only
            // empty pips.
            foreach(var ci in cl) {
                if(Utility.Work.CurrentTechL.GetName(ci.NameValue).IsLevelAny()) {
                    ci.AmountValue = 0;
                }
            }
            return uriUt;
        }

        /// <summary>
        /// Troop maps to RECON and Weapon to INF. Any other category, such as Trans or Support,
        /// maps to ANY, which SetupUnitByCommodity treats as failure.
        /// </summary>
        public static UnitType GetUnitTypeFromCategory(string category) {
            switch (category) {
              case "Arty": return UnitType.ARTY;
              case "Air": return UnitType.AIR;
              case "Tank": return UnitType.TANK;
              case "Troop": return UnitType.RECON;
              case "Weapon": return UnitType.INF;
              case "Spy": return UnitType.SPY;
              case "Ship": return UnitType.SHIP;
              default: return UnitType.ANY;
            }
        }

        public enum Area { LOCAL, STRATEGIC };

        public int HasUnityStar() {
            return this.Commodities.MainOfSameLevel();
        }

        public bool HasSupport() {
            return this.Commodities.HasSupport();
        }

        /// <summary>
        /// Each item adds its level plus a random 0 to 4, because Next(5) excludes 5. Two level-2
        /// items give a weight from 4 to 12, and an empty list gives 0.
        /// </summary>
        public void SetWeight() {
            this.Weight = 0;
            foreach (var item in this.Commodities) {
                this.Weight += item.GetLevel() + Utility.rnd.Next(5);
            }
        }

        /// <summary>
        /// Support items add nothing. Tank items count their level twice, and Air, Ship or Spy items
        /// count it three times. For example, a level-2 tank gives 4, a level-2 air item gives 6,
        /// and any other level-2 item gives 2.
        /// </summary>
        public int GetAttackStrength() {
            // An empty commodity list gives 0.
            int strength = 0;
            foreach (var item in this.Commodities) {
                if (item.Category != "Support") {
                    strength += item.GetLevel();
                    if (item.Category == "Tank") {
                        strength += item.GetLevel();
                    }
                    else if (item.Category == "Air" || item.Category == "Ship" || item.Category == "Spy") {
                        strength += item.GetLevel() * 2;
                    }
                }
            }
            return strength;
        }

        /// <summary>
        /// Uses only the targeted item, not the unit's own commodities. A tank target adds 2 to its
        /// level before the total is tripled: a level-2 tank gives (2 + 2) × 3 = 12, and any other
        /// level-2 item gives 6.
        /// </summary>
        public int GetDefenseStrength(CommodityItem commodityTargeted) {
            int strength = commodityTargeted.GetLevel();
            if(commodityTargeted.Category == "Tank") {
                strength += 2;
            }
            return strength * 3;
        }

        /// <summary>
        /// Returns null when no template exists for aUriUt. Otherwise it builds the template's
        /// items with no starting item and no upgrade, then sets each item by category to the given
        /// name at its MaxValue. Troop, Ship, Air and Spy items all take aInf, and other categories
        /// keep their template values. The new unit is LOCAL, sits at the origin, and starts with
        /// equal held and desired lists.
        /// </summary>
        public static Unit CreateSpecificUnit(UnitRangeItem.UnitType aUriUt, string aTank, string aArty, string aWpn, string aInf, string aTrans, Utility.Side aSide) {
            UnitRangeItem uri = Utility.UnitRange.GetType(aUriUt);
            if (uri == null) {
                return null;
            }
            CommodityList cl = new CommodityList();
            UnitType ut = DetermineNewUnitType(cl, null, uri, false);
            for (int i = cl.GetCount() - 1; i >= 0; i--) {
                CommodityItem ci = cl[i];
                switch (ci.Category) {
                  case "Tank":
                    cl.AdjustCategory(ci, aTank, ci.MaxValue);
                    break;
                  case "Arty":
                    cl.AdjustCategory(ci, aArty, ci.MaxValue);
                    break;
                  case "Weapon":
                    cl.AdjustCategory(ci, aWpn, ci.MaxValue);
                    break;
                  case "Troop":
                    cl.AdjustCategory(ci, aInf, ci.MaxValue);
                    break;
                  case "Ship":
                    cl.AdjustCategory(ci, aInf, ci.MaxValue);
                    break;
                  case "Air":
                    cl.AdjustCategory(ci, aInf, ci.MaxValue);
                    break;
                  case "Spy":
                    cl.AdjustCategory(ci, aInf, ci.MaxValue);
                    break;
                  case "Trans":
                    cl.AdjustCategory(ci, aTrans, ci.MaxValue);
                    break;
                  default:
                    break;
                }
            }
            Unit newU = new Unit(new Point(0, 0), new Point(0, 0), ut, Unit.Area.LOCAL, cl, aSide);
            return newU;
        }

        /// <summary>
        /// SPY, SHIP and AIR are the only specialist types.
        /// </summary>
        public static bool IsSpecialist(UnitType uTypeValue) {
            return (uTypeValue == UnitType.SPY || uTypeValue == UnitType.SHIP || uTypeValue == UnitType.AIR);
        }

        /// <summary>
        /// The navy, air and spy scenarios force SHIP, AIR and SPY. Any other scenario uses the
        /// work state's main specialist.
        /// </summary>
        public static UnitType GetScenarioSpecialist() {
            if(Utility.Work.mScenarioName == Utility.SCEN_NAVY) {
                return UnitType.SHIP;
            }
            if(Utility.Work.mScenarioName == Utility.SCEN_AIR) {
                return UnitType.AIR;
            }
            if(Utility.Work.mScenarioName == Utility.SCEN_SPY) {
                return UnitType.SPY;
            }
            return Utility.Work.mMainSpecialist;
        }

        /// <summary>
        /// ANY as specUt accepts any specialist, but uTypeValue must still be a specialist. So
        /// (SHIP, ANY) is true, (TANK, ANY) is false, and (AIR, SHIP) is false.
        /// </summary>
        public static bool IsValidSpecialist(UnitType uTypeValue, UnitType specUt) {
            return IsSpecialist(uTypeValue) && (uTypeValue == specUt || specUt == UnitType.ANY);
        }


    }


}
