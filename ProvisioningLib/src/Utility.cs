/*
 * Holds process-wide game state and shared helpers in static fields that other code reads and
 * writes directly, such as Work, PermRecord, Epicenter, BattleResult and IgnoreEvents. The static
 * constructor runs before any member is first used. It builds unit ranges, reads victory progress
 * into Work, creates the scenario list and commodity entries, loads the permanent record, and
 * registers the named sounds with the sound manager, showing any exception through ResultBox
 * instead of throwing. The season and turn calculations read Work, so they rely on that setup. The
 * other methods are self-contained conversions: string shortening, point geometry, clamping, grid
 * splitting and tooltip building, while WindowExtensions centers a window in the screen work area.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ProvisioningLib
{
    public static class Utility
    {
        /// <summary>
        /// CHECKERBOARD has no compass meaning; QuadrantToDirection returns it only for the CENTER
        /// quadrant.
        /// </summary>
        public enum Direction
        {
            NORTH,
            SOUTH,
            EAST,
            WEST,
            CHECKERBOARD
        }

        public enum GameEndType
        {
            CAMPAIGN_WON,
            CAMPAIGN_INCONCLUSIVE,
            WAR_LOST,
            SEASON_OVER,
            NONE
        }

        public enum Side
        {
            WHITE,
            BLACK,
            RED,
            OTHER,
            UNKNOWN
        }

        /// <summary>
        /// The explicit values make a cast to int give -1, 0 or 1; UNDECIDED is 0, so it is also
        /// the default value of an unset TriState.
        /// </summary>
        public enum TriState
        {
            FAIL = -1,
            UNDECIDED = 0,
            SUCCESS = 1
        }
        
        public static Random rnd = new Random();

        public static WpfGameLib.SoundManagerList SoundManager;
        /// <summary>
        /// A single player shared by every PlaySecondSound call, so each call reopens it with the
        /// new file.
        /// </summary>
        public static System.Windows.Media.MediaPlayer SecondSound;

        /// <summary>
        /// Maps each SOUND_ access name to its relative wav path; PlaySecondSound searches this
        /// list by AccessName.
        /// </summary>
        public static List<WpfGameLib.SoundPair> SoundPairL;
        public static IndCostList IndCostL;

        public static Utility.TriState BattleResult;

        public static bool IgnoreEvents = false; // use this to suppress event handlers while calling the underling code that may want to execute an event handler

        /// <summary>
        /// While false, LogTime returns before measuring anything.
        /// </summary>
        static bool mLogTime = false; // change to true when you want some timing logged in nlog

        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public const string PackImagesPath = "pack://application:,,,/images";

        public static int mSpecialistYear = 1940; // guaranteed to have at least one spec unit available
        public static int mGrimYear = 1941; // the first year Grim nation's Medic is available
        public static int mAlternateYear = 1942; // the first year unit alternatives are available

        public const string SCEN_ADVANCE = "Advance";
        public const string SCEN_BLITZ = "Blitz";
        public const string SCEN_SIEGE = "Siege";
        public const string SCEN_DESERT = "Desert";
        public const string SCEN_CAMP1938 = "camp1938";
        public const string SCEN_CAMP1941 = "camp1941";
        public const string SCEN_URBAN = "Urban";
        public const string SCEN_GRIM = "Grim";
        public const string SCEN_NAVY = "Navy";
        public const string SCEN_AIR = "Air";
        public const string SCEN_SPY = "Spy";

        public const string SOUND_BEEP = "Beep"; // gets attention
        public const string SOUND_BELL = "ship2bell"; // finished something
        public const string SOUND_CHING = "CashRegister"; // make a change
        public const string SOUND_CHOP = "Chop2"; // make it happen
        public const string SOUND_CHICKEN = "Chickens2"; // done with turn
        public const string SOUND_DEFEAT = "defeat"; // someone lost

        public const string SOUND_BUILD = "BUILD"; // shipyard building ship
        public const string SOUND_FIRE1 = "inffire1";  // artillery barrage
        public const string SOUND_DIE = "aaaaagh"; // die
        public const string SOUND_FIRE2 = "inffire2"; // machine gun
        public const string SOUND_OUCH = "ouch3";  // take damage
        public const string SOUND_ZZZT = "zzzt";  // air laser

        public const string SOUND_APPLAUSE = "Applause";  // win
        public const string SOUND_YEAH = "yeah";  //  win

        public const string SOUND_PANZEROPEN = "panzerliedopen"; // attack open
        public const string SOUND_PANZERWIN = "panzerliedwin"; // attack win

        public const string PHASER_LINE = "phaserLine";

        public const int START_YEAR = 1936;
        public const int END_YEAR = 1945;

        public const int SEASON_SPRING = 0;
        public const int SEASON_SUMMER = 1;
        public const int SEASON_FALL = 2;
        public const int SEASON_WINTER = 3;

        public const string SaveFileName = @"Scenarios\save.xml";

        public static AtlantisScenarioList ScenarioList = null;
        /// <summary>
        /// Both nullable points mean "not set" when null; the static constructor starts them as
        /// null.
        /// </summary>
        public static System.Nullable<System.Drawing.Point> KillPoint;
        public static System.Nullable<System.Drawing.Point> Epicenter;
        public static string EpiCause; // for logging: the cause of the epicenter

        public static List<System.Drawing.Point> BeamFireL;

        public static List<System.Windows.Shapes.Rectangle> mZapLines;

        public static int ZoomLevel = 3; // corresponds to MapLib.Course.S_COURSE_DISTANCE

        /// <summary>
        /// The getter reports 0 when no record exists. The setter creates a record on demand so the
        /// value is never dropped, but it stays in memory until WritePermRecord saves it.
        /// </summary>
        public static int ExperienceLevel
        {
            get
            {
                if (PermRecord != null)
                    return PermRecord.ExperienceValue;
                else
                    return 0;
            }
            set
            {
                if (PermRecord != null)
                    PermRecord.ExperienceValue = value;
                else
                {
                    PermRecord = new PermItem();
                    PermRecord.ExperienceValue = value;
                }
            }
        }

        public static System.Nullable<int> DragIdx = null; // just a generic drag int variable

        public static UnitRangeList UnitRange;
        public static PermItem PermRecord;

        public static List<CommodityItem.RowColumnCommodityLocation> Entries;

        public static WorkingValues Work; // holds values for victory and relief

        /// <summary>
        /// All setup shares one try block, so an exception at any step skips every later step. For
        /// example, if ReadVictoryProgress throws, Work is already assigned, but ScenarioList,
        /// BeamFireL, SoundPairL and SecondSound keep their defaults and only the error box
        /// appears.
        /// </summary>
        static Utility()
        {
            try
            {
                UnitRange = new UnitRangeList();
                UnitRange.BuildRange(); // by default, any units can shoot to one away.  This is any other ranges

                Work = new WorkingValues();
                Work.ReadVictoryProgress();

                ScenarioList = new AtlantisScenarioList();
                // Epicenter and KillPoint are reset to "not set" here, before any battle code
                // reads them.
                Epicenter = null;
                KillPoint = null;
                BeamFireL = new List<System.Drawing.Point>();

                Entries = CommodityItem.CreateEntryList();

                BattleResult = TriState.UNDECIDED;

                ReadPermRecord();

                SoundManager = new WpfGameLib.SoundManagerList();
                SoundPairL = new List<WpfGameLib.SoundPair>
                {
                    new WpfGameLib.SoundPair(SOUND_BELL, "Sounds/Ship2Bell.wav"),
                    new WpfGameLib.SoundPair(SOUND_CHING, "Sounds/CashRegister.wav"),
                    new WpfGameLib.SoundPair(SOUND_CHICKEN, "Sounds/Chickens2.wav"),
                    new WpfGameLib.SoundPair(SOUND_BEEP, "Sounds/BeepPing.wav"),
                    new WpfGameLib.SoundPair(SOUND_DEFEAT, "Sounds/defeat.wav"),
                    new WpfGameLib.SoundPair(SOUND_CHOP, "Sounds/Chop2.wav"),
                    new WpfGameLib.SoundPair(SOUND_BUILD, "Sounds/BUILD.WAV"),
                    new WpfGameLib.SoundPair(SOUND_FIRE1, "Sounds/INFFIRE1.WAV"),
                    new WpfGameLib.SoundPair(SOUND_DIE, "Sounds/aaaaagh.wav"),
                    new WpfGameLib.SoundPair(SOUND_FIRE2, "Sounds/INFFIRE2.WAV"),
                    new WpfGameLib.SoundPair(SOUND_OUCH, "Sounds/ouch3.wav"),
                    new WpfGameLib.SoundPair(SOUND_ZZZT, "Sounds/zzzt.wav"),
                    new WpfGameLib.SoundPair(SOUND_YEAH, "Sounds/yeah.wav"),
                    new WpfGameLib.SoundPair(SOUND_APPLAUSE, "Sounds/Applause.wav"),
                    new WpfGameLib.SoundPair(SOUND_PANZEROPEN, "Sounds/panzerliedopen.wav"),
                    new WpfGameLib.SoundPair(SOUND_PANZERWIN, "Sounds/panzerliedwin.wav")
                };

                // The two inserts at index 0 put the header first and a blank line second. An
                // error list ["x"] is shown as ["AddSoundPlayerList got errs: ", "", "x"].
                if (false == SoundManager.AddSoundPlayerList(SoundPairL, out List<string> errL))
                {
                    errL.Insert(0, "");
                    errL.Insert(0, "AddSoundPlayerList got errs: ");

                    ResultBox.ShowError(errL);
                }

                SecondSound = new System.Windows.Media.MediaPlayer();
            }
            catch (Exception e)
            {
                ResultBox.ShowError("Utility: got ex: " + e);
            }
        }

        /// <summary>
        /// The file is read into a fresh item, and that item replaces PermRecord only when the read
        /// succeeds. Otherwise a default item is used, so PermRecord is never null after this call.
        /// "perm.xml" is a relative path.
        /// </summary>
        public static void ReadPermRecord()
        {
            PermItem permR = new PermItem();

            if (true == permR.ReadFile("perm.xml"))
                PermRecord = permR;
            else
                PermRecord = new PermItem();
        }

        /// <summary>
        /// Guarantees a record exists before writing. A failed write is only reported and does not
        /// stop the game.
        /// </summary>
        public static void WritePermRecord()
        {
            if (PermRecord == null)
                PermRecord = new PermItem();

            if (false == PermRecord.WriteFile("perm.xml"))
                ResultBox.ShowError("Unable to record your experience. You may continue on.");
        }

        /// <summary>
        /// Callers capture DateTime.Now before the work and pass it in here. The logged value is
        /// the elapsed time in milliseconds since then.
        /// </summary>
        public static void LogTime(string aHeader, DateTime startT)
        {
            if (!mLogTime)
                return;

            TimeSpan span = DateTime.Now - startT;
            logger.Info(aHeader + ": Duration: " + span.TotalMilliseconds.ToString() + "ms");
        }

        /// <summary>
        /// An unknown name shows an error and plays nothing. A known name is opened as a relative
        /// Uri, exactly as stored in SoundPairL, and starts playing.
        /// </summary>
        public static void PlaySecondSound(string aSound)
        {
            WpfGameLib.SoundPair sP = SoundPairL.Find(x => x.AccessName == aSound);
            if (sP == null)
            {
                ResultBox.ShowError("Sound '" + aSound + "' not found");
                return;
            }

            SecondSound.Open(new Uri(sP.FileName, UriKind.Relative));
            SecondSound.Play();
        }

        /// <summary>
        /// A long string keeps its first aLen-3 characters plus "...", so the result is exactly
        /// aLen long. For example, "abcdefghij" with aLen 8 gives "abcde...". When truncation
        /// happens, aLen must be at least 3, or Substring throws.
        /// </summary>
        public static string ShortString(string aValue, int aLen = 50)
        {
            if (aValue == null)
                return "<null>";

            if (aValue.Length <= aLen)
                return aValue;
            else
                return aValue.Substring(0, aLen - 3) + "...";
        }

        /// <summary>
        /// A long string keeps its last aLen-3 characters. For "abcdefghij" with aLen 8, the start
        /// index is 10-8+3=5 and the length is 5, giving "...fghij".
        /// </summary>
        public static string ShortEndString(string aValue, int aLen = 50)
        {
            if (aValue == null)
                return "<null>";

            if (aValue.Length <= aLen)
                return aValue;
            else
                return "..." + aValue.Substring(aValue.Length - aLen + 3, aLen - 3);
        }

        /// <summary>
        /// Unpacks the WPF points into the coordinate overload.
        /// </summary>
        public static bool IsPointInTriangle(System.Windows.Point aTri1, System.Windows.Point aTri2, System.Windows.Point aTri3, System.Windows.Point aMousePt)
        {
            return IsPointInTriangle(aTri1.X, aTri1.Y, aTri2.X, aTri2.Y, aTri3.X, aTri3.Y, aMousePt.X, aMousePt.Y);
        }

        /// <summary>
        /// Computes barycentric weights: alpha and beta share one denominator, which is twice the
        /// triangle's signed area. The point lies inside or on an edge when all three weights are
        /// within 0..1. For the triangle (0,0),(2,0),(0,2) and the point (0.5,0.5), the denominator
        /// is 4, alpha is 2/4=0.5, beta is 1/4=0.25 and gamma is 0.25, so the result is true. For
        /// collinear vertices the denominator is 0, the weights become infinite or NaN, every
        /// comparison fails, and the result is false.
        /// </summary>
        public static bool IsPointInTriangle(double aTriX1, double aTriY1, double aTriX2, double aTriY2, double aTriX3, double aTriY3, double aPtX, double aPtY)
        {
            // from stack overflow
            double alpha = ((aTriY2 - aTriY3) * (aPtX - aTriX3) + (aTriX3 - aTriX2) * (aPtY - aTriY3)) /
                ((aTriY2 - aTriY3) * (aTriX1 - aTriX3) + (aTriX3 - aTriX2) * (aTriY1 - aTriY3));


            double beta = ((aTriY3 - aTriY1) * (aPtX - aTriX3) + (aTriX1 - aTriX3) * (aPtY - aTriY3)) /
                ((aTriY2 - aTriY3) * (aTriX1 - aTriX3) + (aTriX3 - aTriX2) * (aTriY1 - aTriY3));

            double gamma = 1 - alpha - beta;

            return 0 <= alpha && alpha <= 1 && 0 <= beta && beta <= 1 && 0 <= gamma && gamma <= 1;

        }
        /// <summary>
        /// Coordinates are converted to double before subtracting, so differences of extreme int
        /// values cannot overflow. For example, (0,0) and (3,4) give 5.
        /// </summary>
        public static double GetDistance(System.Drawing.Point point1, System.Drawing.Point point2)
        {
            double x1 = point1.X;
            double x2 = point2.X;

            double y1 = point1.Y;
            double y2 = point2.Y;

            double xDiff = x2 - x1;
            double yDiff = y2 - y1;

            return Math.Sqrt(xDiff * xDiff + yDiff * yDiff);
        }

        // used in MapLib
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // min is checked before max. If min exceeds max, a value below min returns min and any
            // other value returns max; for example, with min 5 and max 2, a value of 3 returns 5.
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }

        /// <summary>
        /// Hyphens are replaced too, so "Grim-Year 1" becomes "Grim_Year_1". A null argument
        /// throws.
        /// </summary>
        public static string SpaceToUnderscore(string aVal)
        {
            return aVal.Replace(' ', '_').Replace('-', '_');
        }
        /// <summary>
        /// Splits the list into rows of aCol items in order, and only the last row may be shorter.
        /// For example, 7 items with aCol 3 give rows of 3, 3 and 1. An empty list gives no rows.
        /// With aCol zero or less, cnt never matches it, so every item lands in one row.
        /// </summary>
        public static List<List<CommodityItem>> ComListTo2D(CommodityList aComL, int aCol)
        {
            List<List<CommodityItem>> retL = new List<List<CommodityItem>>();

            int cnt = 0;
            foreach (CommodityItem entry in aComL)
            {
                // A new row starts whenever the counter has wrapped to zero, including before the
                // first item.
                if (cnt == 0)
                    retL.Add(new List<CommodityItem>());

                retL[retL.Count - 1].Add(entry);

                cnt++;

                if (cnt == aCol)
                    cnt = 0;
            }

            return retL;
        }

        /// <summary>
        /// Useful when you want to move a unit a certain direction
        /// </summary>
        /// <param name="aQuadrant"></param>
        /// <returns></returns>
        public static Direction QuadrantToDirection(Utility.Quadrant aQuadrant)
        {
            // input points on an 'X'.  If a map is mostly land, then land units would tend to go to the right, 
            // but water units would go to the left

            switch (aQuadrant)
            {
                // Diagonal quadrants collapse to their horizontal side: NORTHWEST and SOUTHWEST go
                // WEST, and NORTHEAST and SOUTHEAST go EAST.
                case Utility.Quadrant.NORTHWEST:
                    return Direction.WEST;
                case Utility.Quadrant.NORTH:
                    return Direction.NORTH;
                case Utility.Quadrant.NORTHEAST:
                    return Direction.EAST;
                case Utility.Quadrant.WEST:
                    return Direction.WEST;
                case Utility.Quadrant.CENTER:
                    return Direction.CHECKERBOARD;
                case Utility.Quadrant.EAST:
                    return Direction.EAST;
                case Utility.Quadrant.SOUTHWEST:
                    return Direction.WEST;
                case Utility.Quadrant.SOUTH:
                    return Direction.SOUTH;
                case Utility.Quadrant.SOUTHEAST:
                    return Direction.EAST;
            }

            // RANDOM, which the switch does not list, and any out-of-range value end up as EAST.
            return Direction.EAST; // compiler needs this
        }

        /// <summary>
        /// null becomes Point.Empty, which is (0,0). The int casts truncate toward zero, so
        /// (2.7,-1.5) becomes (2,-1).
        /// </summary>
        public static System.Drawing.Point ToDrawingPoint(System.Windows.Point? winPoint)
        {
            if (winPoint == null)
                return System.Drawing.Point.Empty;

            return new System.Drawing.Point((int)winPoint.Value.X, (int)winPoint.Value.Y);
        }

        /// <summary>
        /// null and a real origin both come back as (0,0), so the caller cannot tell them apart.
        /// </summary>
        public static System.Windows.Point ToWindowsPoint(System.Drawing.Point? aDrawPt)
        {
            if (aDrawPt == null)
                return new System.Windows.Point(0, 0);

            return new System.Windows.Point(aDrawPt.Value.X, aDrawPt.Value.Y);
        }

        public enum Quadrant
        {
            NORTHWEST,
            NORTH,
            NORTHEAST,
            WEST,
            CENTER,
            EAST,
            SOUTHWEST,
            SOUTH,
            SOUTHEAST,
            RANDOM
        };

        /// <summary>
        /// Any value outside the four SEASON_ constants gives "Unknown".
        /// </summary>
        public static string ToSeasonName(int aSeason)
        {
            switch (aSeason)
            {
                case SEASON_SPRING:
                    return "Spring";
                case SEASON_SUMMER:
                    return "Summer";
                case SEASON_FALL:
                    return "Fall";
                case SEASON_WINTER:
                    return "Winter";
            }

            return "Unknown";
        }

        /// <summary>
        /// perc is the current turn as a percentage of Work.mMonth, and 100.0 keeps the division in
        /// floating point. Air, Navy and Spy use two halves and return Fall only from 99%. Other
        /// scenarios use thirds and return Winter from 99%. For example, turn 40 of 120 gives
        /// 33.3%, which is Summer normally but Spring in Air. With mMonth at zero, perc is infinite
        /// or NaN, every comparison fails, and the last season is returned.
        /// </summary>
        public static int GetCurrentSeason(out double perc)
        {
            perc = Work.mTurn * 100.0 / Work.mMonth;

            if (Work.mScenarioName == SCEN_AIR || Work.mScenarioName == SCEN_NAVY || Work.mScenarioName == SCEN_SPY)
            {
                if (perc < 50)
                    return SEASON_SPRING;
                if (perc < 99)
                    return SEASON_SUMMER;

                // so close but just one short of the end
                return SEASON_FALL;
            }
            else
            {
                if (perc < 33)
                    return SEASON_SPRING;
                if (perc < 66)
                    return SEASON_SUMMER;
                if (perc < 99)
                    return SEASON_FALL;
            }

            // so close but just one short of the end
            return SEASON_WINTER;
        }

        /// <summary>
        /// Years before 1936 and after 1942 fall to the default of 120 turns. For Air, Navy and Spy
        /// the count is cut to three quarters and truncated, so 1937 gives 75*0.75=56.25, which
        /// becomes 56. This reads Work.mScenarioName, so it depends on the current scenario.
        /// </summary>
        public static int GetTurnsForYear(int aStartYear)
        {
            int turns = 0;

            switch (aStartYear)
            {
                case 1936: turns = 50; break;
                case 1937: turns = 75; break;
                case 1938: turns = 90; break;
                case 1939: turns = 100; break;
                case 1940: turns = 100; break;
                case 1941: turns = 100; break;
                case 1942: turns = 120; break;
                default: turns = 120; break;
            }

            if (Work.mScenarioName == SCEN_AIR || Work.mScenarioName == SCEN_NAVY || Work.mScenarioName == SCEN_SPY)
                return (int)(turns * 0.75);
            else
                return turns;
        }

        /// <summary>
        /// Stacks an optional label, an optional image and another optional label, skipping any
        /// part passed as null. Both labels draw black text on the given background. A WPF element
        /// can have only one logical parent, so typeImg must not already sit in another panel.
        /// </summary>
        public static System.Windows.Controls.ToolTip CreateToolTip(int aFontSize, string aTextBefore, System.Windows.Media.SolidColorBrush aBackground,
            string aTextAfter, System.Windows.Shapes.Rectangle typeImg, int aTimeoutMs)
        {
            System.Windows.Controls.StackPanel panel = new System.Windows.Controls.StackPanel();
            panel.Background = aBackground;
            
            if (aTextBefore != null)
            {
                System.Windows.Controls.Label l1 = new System.Windows.Controls.Label();
                l1.Content = aTextBefore;
                l1.FontSize = aFontSize;
                l1.Foreground = System.Windows.Media.Brushes.Black;
                l1.Background = aBackground;
                panel.Children.Add(l1);
            }

            if (typeImg != null)
                panel.Children.Add(typeImg);

            if (aTextAfter != null)
            {
                System.Windows.Controls.Label l1 = new System.Windows.Controls.Label();
                l1.Content = aTextAfter;
                l1.FontSize = aFontSize;
                l1.Foreground = System.Windows.Media.Brushes.Black;
                l1.Background = aBackground;
                panel.Children.Add(l1);
            }

            System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
            toolTip.Content = panel;

            System.Windows.Controls.ToolTipService.SetShowDuration(toolTip, aTimeoutMs);

            return toolTip;
        }

        /// <summary>
        /// Only four pairings return true: ARTY in Siege, TANK in Blitz, INF in Urban and RECON in
        /// Desert. Scenario names are compared exactly, including case.
        /// </summary>
        public static bool UnitInRightMission(Unit.UnitType firingU, string aScenarioName)
        {
            if (firingU == Unit.UnitType.ARTY && aScenarioName == SCEN_SIEGE)
                return true;

            if (firingU == Unit.UnitType.TANK && aScenarioName == SCEN_BLITZ)
                return true;

            if (firingU == Unit.UnitType.INF && aScenarioName == SCEN_URBAN)
                return true;

            if (firingU == Unit.UnitType.RECON && aScenarioName == SCEN_DESERT)
                return true;

            return false;
        }
    }


    public static class WindowExtensions
    {
        static bool m_firstTime = true;

        /// <summary>
        /// Centers within WorkArea, which leaves out the taskbar, and adds its Left and Top
        /// offsets. While m_firstTime is true, any explicitly set Width or Height is preferred,
        /// because ActualWidth and ActualHeight are 0 before layout and Width is NaN when
        /// auto-sized. For example, a 1920x1040 work area at (0,0) and an 800x600 window give Left
        /// 560 and Top 220.
        /// </summary>
        public static void CenterInScreen(this System.Windows.Window window)
        {
            double windowWidth = window.ActualWidth;
            double windowHeight = window.ActualHeight;

            if (m_firstTime)
            {
                if (!double.IsNaN(window.Width))
                    windowWidth = window.Width;

                if (!double.IsNaN(window.Height))
                    windowHeight = window.Height;
            }

            window.Left = (System.Windows.SystemParameters.WorkArea.Width - windowWidth) / 2 + System.Windows.SystemParameters.WorkArea.Left;
            window.Top = (System.Windows.SystemParameters.WorkArea.Height - windowHeight) / 2 + System.Windows.SystemParameters.WorkArea.Top;
        }
    }
}
