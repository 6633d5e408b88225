/*
 * Hosts a ground battle display: it arranges a left bonus panel, a specialist panel, a central
 * area with a top and bottom field army, and a right bonus panel according to game year and phase,
 * and runs a turn-based battle over the shared unit lists held in Utility.Work. StartBattle sets
 * the round count and redraws; each Round click runs DoCombatRound, which prunes dead units,
 * redraws, lets specialists act and hands EndSequenceRoutine to the bottom army's FlashGroup call.
 * EndSequenceRoutine makes every live, unsuppressed unit shoot in weight order, counts the round
 * down and may reposition one enemy unit. Shots resolve through a random commodity target, a roll
 * of 0 to 39 adjusted by a strength comparison and bonuses, and a damage table; the same roll and
 * damage routines are passed as delegates to the field armies for specialist actions. When a side
 * is empty or rounds run out, CleanUpBattle sets Utility.BattleResult, empties the lists and calls
 * the restore action given to Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using ProvisioningLib;

using WpfGameLib;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for BattleGrid.xaml
    /// </summary>
    public partial class BattleGrid : UserControl
    {
        // convenience for access by outsiders
        public enum Bg_Config { GROUND, GROUND_SPEC, GROUND_FLAPS, GROUND_SPEC_FLAPS }
        /// <summary>
        /// One NLog logger shared by all instances; the battle steps write their rolls, damage and
        /// list counts to it at Info level.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Current panel layout; set only by SetBgConfig and read by FillGrid and GetExpectedWidth
        /// to decide which panels are shown and how wide the control is.
        /// </summary>
        private Bg_Config mConfig;
        /// <summary>
        /// Side bonuses built from the bottom army's display by FillGrid and SwapFriendlyUnits;
        /// GetSideBonus sums them for WHITE units in every roll.
        /// </summary>
        private List<BonusItem> mFriendlyBonuses = null;
        /// <summary>
        /// Side bonuses built from the top army's display; GetSideBonus sums them for any owner
        /// other than WHITE.
        /// </summary>
        private List<BonusItem> mEnemyBonuses = null;
        /// <summary>
        /// Rounds still to fight. A positive value means a battle is on (IsInBattle); StartBattle
        /// sets it, EndSequenceRoutine counts it down and CleanUpBattle zeroes it.
        /// </summary>
        private int mRoundsLeft = 0;
        /// <summary>
        /// Value of mRoundsLeft when StartBattle ran; comparing against it lets IsExchangeAvailable
        /// refuse exchanges until one round has been fought.
        /// </summary>
        private int mStartingRoundsLeft = 0;
        /// <summary>
        /// Friendly exchanges made in the current round; IsExchangeAvailable allows one only while
        /// this is 0, and DoUndo pins it at 1 so an undone exchange still uses up the round's
        /// chance.
        /// </summary>
        private int mExchangesThisRound = 0;
        /// <summary>
        /// The last friendly exchange, kept so DoUndo can swap the two units back; both must be
        /// non-null for the undo button to show.
        /// </summary>
        private Unit mFromSave = null, mToSave = null;
        // these are const so that they can be used for switch statements
        public const int LEFT_BG_WIDTH = 500;
        /// <summary>
        /// Width in pixels of the specialist column (column 1) when it is shown.
        /// </summary>
        public const int SPEC_BG_WIDTH = 180;
        /// <summary>
        /// Width of the central column (column 2), which SetBgConfig applies in every layout.
        /// </summary>
        public const int MAIN_BG_WIDTH = 468;
        /// <summary>
        /// Callback supplied by Init and run by CleanUpBattle to leave the battle view;
        /// CleanUpBattle skips it while it is null.
        /// </summary>
        private Action mRestoreMainScreen = null;

        /// <summary>
        /// Starts with empty bonus lists and the plain GROUND layout; Init wires the child panels'
        /// callbacks afterwards.
        /// </summary>
        public BattleGrid()
        {
            InitializeComponent();
            mFriendlyBonuses = new List<BonusItem>();
            mEnemyBonuses = new List<BonusItem>();
            mConfig = Bg_Config.GROUND;
            mFromSave = null;
            mToSave = null;
        }

        #region Initializer Methods
        /// <summary>
        /// Applies the build-phase layout, stores the restore action and hands specBg and both
        /// field armies the delegates they call back into: specialist actions, friendly swaps and
        /// the IsInBattle check, with the same 10 that FillGrid passes to AddDisplayUnits. The
        /// flank panels end hidden here whatever layout SetBgConfig chose.
        /// </summary>
        internal void Init(Action aRestoreMainScreen)
        {
            SetBgConfig("build");
            mRestoreMainScreen = aRestoreMainScreen;
            SetSwapSaves(null, null);
            specBg.Init(
                  aRestoreMainScreen
                , new Action<Unit, bool>(SuppressRandomUnit)
                , new Action<Unit, bool>(DamageCoastalUnit)
                , new Action<Unit, bool>(DamageRandomUnit)
                );
            faTop.Init(FieldArmyUc.LayoutDirection.BOTTOM_UP, new Action<Unit, Unit, bool>(this.SwapFriendlyUnits), new Func<bool>(IsInBattle), 10);
            faBottom.Init(FieldArmyUc.LayoutDirection.TOP_DOWN, new Action<Unit, Unit, bool>(this.SwapFriendlyUnits), new Func<bool>(IsInBattle), 10);
            // The bottom (friendly) army is set to accept WPF drops here; the top army's setting
            // is left as it is.
            faBottom.AllowDrop = true;
            leftBg.Visibility = Visibility.Hidden;
            rightBg.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Chooses the layout from phase and year: "build" gives GROUND before
        /// Utility.mSpecialistYear and GROUND_SPEC from that year on, while any other phase string
        /// gives the FLAPS variants that add the left and right bonus panels. Columns 0 to 3 hold
        /// leftBg, specBg, the main area and rightBg; a hidden panel's column is set to width 0 so
        /// the others close up, and the control width is then taken from GetExpectedWidth so it
        /// matches the columns.
        /// </summary>
        public void SetBgConfig(string aPhase)
        {
            if (aPhase == "build")
            {
                mConfig = (Utility.Work.mYear < Utility.mSpecialistYear) ? Bg_Config.GROUND : Bg_Config.GROUND_SPEC;
            }
            else
            {
                mConfig = (Utility.Work.mYear < Utility.mSpecialistYear) ? Bg_Config.GROUND_FLAPS : Bg_Config.GROUND_SPEC_FLAPS;
            }
            mainGr.ColumnDefinitions[2].Width = new GridLength(MAIN_BG_WIDTH);
            switch (mConfig)
            {
                case Bg_Config.GROUND_FLAPS:
                    leftBg.Visibility = Visibility.Visible;
                    mainGr.ColumnDefinitions[0].Width = new GridLength(LEFT_BG_WIDTH);
                    specBg.Visibility = Visibility.Hidden;
                    mainGr.ColumnDefinitions[1].Width = new GridLength(0);
                    rightBg.Visibility = Visibility.Visible;
                    mainGr.ColumnDefinitions[3].Width = new GridLength(LEFT_BG_WIDTH);
                    break;
                case Bg_Config.GROUND:
                    leftBg.Visibility = Visibility.Hidden;
                    mainGr.ColumnDefinitions[0].Width = new GridLength(0);
                    specBg.Visibility = Visibility.Hidden;
                    mainGr.ColumnDefinitions[1].Width = new GridLength(0);
                    rightBg.Visibility = Visibility.Hidden;
                    mainGr.ColumnDefinitions[3].Width = new GridLength(0);
                   break;
                case Bg_Config.GROUND_SPEC:
                    leftBg.Visibility = Visibility.Hidden;
                    mainGr.ColumnDefinitions[0].Width = new GridLength(0);
                    specBg.Visibility = Visibility.Visible;
                    mainGr.ColumnDefinitions[1].Width = new GridLength(SPEC_BG_WIDTH);
                    rightBg.Visibility = Visibility.Hidden;
                    mainGr.ColumnDefinitions[3].Width = new GridLength(0);
                    break;
                // Only GROUND_SPEC_FLAPS reaches here, so all four columns are shown.
                default:
                    leftBg.Visibility = Visibility.Visible;
                    mainGr.ColumnDefinitions[0].Width = new GridLength(LEFT_BG_WIDTH);
                    specBg.Visibility = Visibility.Visible;
                    mainGr.ColumnDefinitions[1].Width = new GridLength(SPEC_BG_WIDTH);
                    rightBg.Visibility = Visibility.Visible;
                    mainGr.ColumnDefinitions[3].Width = new GridLength(LEFT_BG_WIDTH);
                    break;
            }
            this.Width = GetExpectedWidth();
        }
        public Bg_Config GetCurrentConfig()
        {
            return mConfig;
        }
        /// <summary>
        /// Returns the pixel width that matches mConfig by adding the widths of the shown columns.
        /// With the constants, GROUND gives 468, GROUND_FLAPS 500 + 468 + 500 = 1468, GROUND_SPEC
        /// 468 + 180 + 10 = 658 and GROUND_SPEC_FLAPS 500 + 468 + 180 + 500 = 1648; only
        /// GROUND_SPEC adds the extra 10.
        /// </summary>
        public int GetExpectedWidth()
        {
            int izqWidth =   LEFT_BG_WIDTH;
            int derWidth =   LEFT_BG_WIDTH;
            int cenWidth =   MAIN_BG_WIDTH;
            int specWidth =  SPEC_BG_WIDTH;
            switch (mConfig)
            {
                case Bg_Config.GROUND:
                    return cenWidth;
                case Bg_Config.GROUND_FLAPS:
                    return izqWidth + cenWidth + derWidth;
                case Bg_Config.GROUND_SPEC:
                    return cenWidth + specWidth + 10;
                default:
                    return izqWidth + cenWidth + specWidth + derWidth;
            }
        }
        #endregion

        #region Click Events
        /// <summary>
        /// Records the exchange that undo would reverse; the undo button shows only when both units
        /// are given, so SetSwapSaves(null, null) hides it.
        /// </summary>
        private void SetSwapSaves(Unit aFromUnit, Unit aToUnit)
        {
            mFromSave = aFromUnit;
            mToSave = aToUnit;
            undoBtn.Visibility = (mFromSave != null && mToSave != null ? Visibility.Visible : Visibility.Hidden);
        }
        private void roundBtn_Click(object sender, RoutedEventArgs e)
        {
            // The round is run through WglUtility.ButtonActionExceptionLogging, with the handler
            // and button names passed alongside it.
            WglUtility.ButtonActionExceptionLogging(
                new WglUtility.ButtonAction(DoCombatRound), "roundBtn_Click", "Round Button");
        }
        private void undoBtn_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.ButtonActionExceptionLogging(
                new WglUtility.ButtonAction(DoUndo), "undoBtn_Click", "Undo Button");
        }
        #endregion


        #region Ground Settings
        /// <summary>
        /// Empties the display of both field armies and the specialist panel. With aClearUnits true
        /// it also empties the four shared lists in Utility.Work, which FillGrid would otherwise
        /// redraw from.
        /// </summary>
        public void ClearGrid(bool aClearUnits)
        {
            faTop.ClearGrid(true);
            faBottom.ClearGrid(true);
            specBg.ClearGrid(true);
            if (aClearUnits)
            {
                // these represent each player's units out of action, not each army's dead units
                Utility.Work.mEnemies.Clear();
                Utility.Work.mFriendlies.Clear();
                Utility.Work.mSpecFriendlies.Clear();
                Utility.Work.mSpecEnemies.Clear();
            }
        }
        /// <summary>
        /// Redraws everything from Utility.Work: clears the displays without touching units,
        /// reapplies the layout for the current phase, lays out enemies in the top army and
        /// friendlies in the bottom army, and rebuilds both bonus lists from what the armies now
        /// show, loading enemy bonuses into rightBg and friendly ones into leftBg. The specialist
        /// panel is filled only in the two SPEC layouts. Because the bonus lists are rebuilt here,
        /// every call changes the side bonuses used in later rolls.
        /// </summary>
        public void FillGrid()
        {
            ClearGrid(false);       // which doesn't clear units
            SetBgConfig((IsInBattle() ? "fight" : "build"));
            faTop.AddDisplayUnits(Utility.Work.mEnemies, 10, 1);
            mEnemyBonuses = faTop.CreateSideUnitBonuses();
            LoadBonusList(mEnemyBonuses, false);
            if (mConfig == Bg_Config.GROUND_SPEC || mConfig == Bg_Config.GROUND_SPEC_FLAPS)
            {
                specBg.FillGrid();
            }
            faBottom.AddDisplayUnits(Utility.Work.mFriendlies, 10, 1);
            mFriendlyBonuses = faBottom.CreateSideUnitBonuses();
            LoadBonusList(mFriendlyBonuses, true);
            // leftBg also receives Utility.Work.Gacl, the attribute list that the difficulty
            // bonuses read.
            leftBg.LoadGaclList(Utility.Work.Gacl);
        }

        /// <summary>
        /// Routes a bonus list to the friendly (left) or enemy (right) panel.
        /// </summary>
        public void LoadBonusList(List<BonusItem> aBonuses, bool aIsFriendly)
        {
            LeftBgUc aBg = (aIsFriendly ? leftBg : rightBg);
            aBg.LoadBonusList(aBonuses);
        }

        // all outside units are negative positions, reserves are 0, inside units are positive
        public void SwapFriendlyUnits(Unit aFrom, Unit aTo, bool aIsUndo)
        {
            // Exchanges two friendly units' places in Utility.Work.mFriendlies, which moves them
            // in the bottom army on the redraw. Nothing happens unless IsExchangeAvailable allows
            // it, so outside a battle, during the first round, or after this round's exchange the
            // call is ignored.
            if (!IsExchangeAvailable())
            {
                return;
            }
            // Units are matched by reference; if either is not in the list, no swap is made and
            // the exchange count stays the same, but the grid is still redrawn.
            int iFrom = Utility.Work.mFriendlies.FindIndex(x => x == aFrom);
            int iTo = Utility.Work.mFriendlies.FindIndex(x => x == aTo);
            if (iFrom >= 0 && iTo >= 0)
            {
                Unit tempUnit = Utility.Work.mFriendlies[iFrom];
                Utility.Work.mFriendlies[iFrom] = Utility.Work.mFriendlies[iTo];
                Utility.Work.mFriendlies[iTo] = tempUnit;
                mExchangesThisRound++;
            }
            FillGrid();
            // A normal exchange is saved for undo; an undo clears the saves and resets the count
            // to 0, which DoUndo then raises to 1.
            if (!aIsUndo)
            {
                SetSwapSaves(aFrom, aTo);
            }
            else
            {
                mFromSave = null;
                mToSave = null;
                mExchangesThisRound = 0;
            }
            // do it after fill grid, because that clears them
            mFriendlyBonuses = faBottom.CreateSideUnitBonuses();
            LoadBonusList(mFriendlyBonuses, true);
        }
        public void SwapEnemyUnits(Unit aFrom, Unit aTo)
        {
            // Swaps two enemy units' places in Utility.Work.mEnemies when both are found by
            // reference; it does not redraw, so EndSequenceRoutine runs FillGrid after
            // SwapEnemies.
            int iFrom = Utility.Work.mEnemies.FindIndex(x => x == aFrom);
            int iTo = Utility.Work.mEnemies.FindIndex(x => x == aTo);
            if (iFrom >= 0 && iTo >= 0)
            {
                Unit tempUnit = Utility.Work.mEnemies[iFrom];
                Utility.Work.mEnemies[iFrom] = Utility.Work.mEnemies[iTo];
                Utility.Work.mEnemies[iTo] = tempUnit;
            }
        }
        public void AddUnit(Unit aUnit, bool aAddToGrid)
        {
            // Specialists go to specBg only once the specialist year has come; earlier they fall
            // through to the owner test like any other unit. WHITE units join the friendly list
            // and bottom army, all other owners the enemy list and top army; the list receives a
            // new Unit constructed from aUnit, whereas the grid call is given aUnit itself. With
            // aAddToGrid false only the list changes, and the next FillGrid shows it.
            if (Unit.IsSpecialist(aUnit.UType) && Utility.Work.mYear >= Utility.mSpecialistYear)
            {
                specBg.AddUnit(aUnit, true);
            }
            else if (aUnit.Owner == Utility.Side.WHITE)
            {
                Utility.Work.mFriendlies.Add(new Unit(aUnit));
                if (aAddToGrid)
                {
                    faBottom.AddUnit(aUnit, true, 10, 1);
                }
            }
            else
            {
                Utility.Work.mEnemies.Add(new Unit(aUnit));
                if (aAddToGrid)
                {
                    faTop.AddUnit(aUnit, true, 10, 1);
                }
            }
        }
        #endregion

        #region Battle Methods
        public void StartBattle(string aCampStr, string aEffectStr)
        {
            // The round count is the month divided by 7 with integer division, plus one in
            // Utility.START_YEAR: month 12 gives 1 round, or 2 in the start year, while a month
            // below 7 outside the start year gives 0, and IsInBattle then stays false.
            mRoundsLeft = Utility.Work.mMonth / 7;
            if (Utility.Work.mYear == Utility.START_YEAR) mRoundsLeft += 1;

            mStartingRoundsLeft = mRoundsLeft;
            mExchangesThisRound = 0;
            undoBtn.Visibility = Visibility.Hidden;
            // After the counters are reset, the fight layout is applied, specBg is rewired with no
            // restore action, the two bonus panels get titles and effect text, and the grid is
            // redrawn.
            SetBgConfig("fight");

            List<Unit> friendlyAlive = Utility.Work.mFriendlies.FindAll(x => x.IsAlive);
            List<Unit> enemyAlive = Utility.Work.mEnemies.FindAll(x => x.IsAlive);

            // clear this for the battle, old one returns when finished.
            specBg.Init(
                  null
                , new Action<Unit, bool>(SuppressRandomUnit)
                , new Action<Unit, bool>(DamageCoastalUnit)
                , new Action<Unit, bool>(DamageRandomUnit)
                );

            leftBg.Init(aCampStr + "    YOU", aEffectStr, true, new Func<bool>(IsExchangeAvailable));
            // In these four scenarios the enemy panel gets no effect text, so aEffectStr is shown
            // on the friendly side only.
            if (Utility.Work.mScenarioName == Utility.SCEN_GRIM || Utility.Work.mScenarioName == Utility.SCEN_NAVY || Utility.Work.mScenarioName == Utility.SCEN_AIR || Utility.Work.mScenarioName == Utility.SCEN_SPY)
            {
                rightBg.Init(aCampStr + "     ENEMY", "", false, new Func<bool>(IsExchangeAvailable));
            }
            else
            {
                rightBg.Init(aCampStr + "     ENEMY", aEffectStr, false, new Func<bool>(IsExchangeAvailable));
            }

            // friendlyAlive and enemyAlive were taken before the redraw; FillLabel shows the
            // rounds left only if both sides have a living unit.
            FillLabel(friendlyAlive, enemyAlive);
            roundBtn.Content = "Do Round";
            // make the visibility correct - sometimes this is false after a recentBtn push
            SetRoundVisibility(System.Windows.Visibility.Visible);
            // The result stays UNDECIDED until CleanUpBattle decides it.
            Utility.BattleResult = Utility.TriState.UNDECIDED;

            FillGrid();
        }
        public void SetRoundVisibility(Visibility aVisible)
        {
            roundBtn.Visibility = aVisible;
        }
        public bool IsExchangeAvailable()
        {
            // An exchange is allowed only during a battle, after at least one round has been
            // fought (mRoundsLeft has dropped below its starting value) and while no exchange has
            // been made this round. Starting with 2 rounds, for example, nothing is allowed until
            // EndSequenceRoutine brings the count to 1.
            if (!IsInBattle())
            {
                return false;
            }
            else
            {
                return ((mRoundsLeft < mStartingRoundsLeft) && (mExchangesThisRound == 0));
            }
        }
        public bool IsInBattle()
        {
            // The battle counts as running while rounds remain; CleanUpBattle ends it by zeroing
            // mRoundsLeft.
            return (mRoundsLeft > 0);
        }
        #region Private Battle Methods

        private void DoUndo()
        {
            // The count is lowered first because SwapFriendlyUnits refuses to act unless it is 0;
            // the saved pair is then passed in reverse order with aIsUndo true, so the swap back
            // is not saved again.
            mExchangesThisRound--;
            SwapFriendlyUnits(mToSave, mFromSave, true);
            undoBtn.Visibility = Visibility.Hidden;
            // even if you undo the exchange, you will not get another chance.
            mExchangesThisRound = 1;
        }
        // GROUND is a display only phase, all Fight calcs are in DEFENCE_CENTER, including the much simpler Salvo and Normal Battles
        private void DoCombatRound()
        {
            // endRound is 1: the battle ends once fewer than one round remains or either side has
            // no living unit, and CleanUpBattle then takes over before anything is fired.
            int endRound = 1;

            undoBtn.Visibility = Visibility.Hidden;      // not available in battlefront
            logger.Info("DoCombatRound:1: Forces at start (incl dead): Enemies=[" + Utility.Work.mEnemies.Count.ToString() + "], Friendlies =[" + Utility.Work.mFriendlies.Count.ToString() + "]");

            List<Unit> friendlyAlive = Utility.Work.mFriendlies.FindAll(x => x.IsAlive);
            List<Unit> enemyAlive = Utility.Work.mEnemies.FindAll(x => x.IsAlive);

            mExchangesThisRound = 0;
            logger.Info("DoCombatRound:2: mRoundsLeft=" + mRoundsLeft.ToString() + ", endRound=" + endRound.ToString());
            if (IsBattleOver(enemyAlive, friendlyAlive, endRound))
            {
                logger.Info("DoCombatRound: Battle is over");
                CleanUpBattle(enemyAlive, friendlyAlive);
                return;         // to exiting game.
            }
            // With fewer than two rounds left this is the last round, so the button is relabelled
            // for the next click.
            if (mRoundsLeft < endRound + 1)
            {
                roundBtn.Content = "End Battle";
            }
            // Odd and even round counts alternate the two firing sounds.
            if ((mRoundsLeft % 2) == 1)
            {
                Utility.PlaySecondSound(Utility.SOUND_FIRE1);
            }
            else
            {
                Utility.PlaySecondSound(Utility.SOUND_FIRE2);
            }
            // Dead units are dropped from all four lists before the redraw, so the displays and
            // the weighted firing list only see living units.
            Utility.Work.mEnemies.RemoveAll(x => !x.IsAlive);
            Utility.Work.mFriendlies.RemoveAll(x => !x.IsAlive);
            Utility.Work.mSpecFriendlies.RemoveAll(x => !x.IsAlive);
            Utility.Work.mSpecEnemies.RemoveAll(x => !x.IsAlive);
            logger.Info("DoCombatRound:4: After removals, Enemies=["
                           + Utility.Work.mEnemies.Count.ToString()
                           + "], Friendlies=["
                           + Utility.Work.mFriendlies.Count.ToString()
                           + ", SpecEnemies=["
                           + Utility.Work.mSpecEnemies.Count.ToString()
                           + "], SpecFriendlies=["
                           + Utility.Work.mSpecFriendlies.Count.ToString()
                           + "]");
            FillGrid();

            // Start with any suppressed units unsuppressed, so spies affect the bonuses
            ClearUnitSuppression();
            Unit.LogitInfo(Utility.Work.mFriendlies, NLog.LogLevel.Info, "", "Friendly: ", IdLibrary.LogDocDepth.LIGHT);
            Unit.LogitInfo(Utility.Work.mEnemies, NLog.LogLevel.Info, "", "Enemy: ", IdLibrary.LogDocDepth.LIGHT);

            // Do stuff: Spies, Shooting
            specBg.FlashGroup(new Action<object>(DoNothingRoutine));
            // Specialists act on the ground armies before any shooting; specBg holds the suppress
            // and damage delegates wired in StartBattle.
            specBg.SpecialistsAffectGround();

            faTop.FlashGroup(new Action<object>(DoNothingRoutine), false);
            // Only the bottom army's flash is given EndSequenceRoutine, which does the shooting,
            // the round countdown and the enemy swap; the top army and specBg get a routine that
            // does nothing.
            faBottom.FlashGroup(new Action<object>(EndSequenceRoutine), false);
        }

        // cleanest way is to supress a random unit without causing debilitating effects.
        private void SuppressRandomUnit(Unit aActingSpy, bool aSuppressFriendly)
        {
            // aSuppressFriendly picks the army: true targets the bottom (friendly) army, false the
            // top. The army is given this control's roll and commodity-target routines, so
            // suppression uses the same odds as shooting.
            if(aSuppressFriendly)
            {
                faBottom.SuppressRandomUnit(aActingSpy, new Func<Unit, Unit, CommodityItem, int>(this.GetAttackRollWithModifiers), new Func<Unit, CommodityItem>(this.TargetRandomCommodity));           
            }
            else
            {
                faTop.SuppressRandomUnit(aActingSpy, new Func<Unit, Unit, CommodityItem, int>(this.GetAttackRollWithModifiers), new Func<Unit, CommodityItem>(this.TargetRandomCommodity));           
            }
        }
        // this one has a border that causes damage if not consumed, like an artillery unit close to the Front Line.
        private void DamageCoastalUnit(Unit aActingUnit, bool aAffectFriendly)
        {
            // Same routing as SuppressRandomUnit, and the army also gets DamageDestroyTarget, so
            // the damage follows the same table as an ordinary shot.
            if (aAffectFriendly)
            {
                faBottom.DamageCoastalUnit(aActingUnit, new Func<Unit, Unit, CommodityItem, int>(this.GetAttackRollWithModifiers), new Func<Unit, CommodityItem>(this.TargetRandomCommodity), new Func<int, Unit, CommodityItem, bool>(this.DamageDestroyTarget));
            }
            else
            {
                faTop.DamageCoastalUnit(aActingUnit, new Func<Unit, Unit, CommodityItem, int>(this.GetAttackRollWithModifiers), new Func<Unit, CommodityItem>(this.TargetRandomCommodity), new Func<int, Unit, CommodityItem, bool>(this.DamageDestroyTarget));
            }
        }
        private void DamageRandomUnit(Unit aActingUnit, bool aAffectFriendly)
        {
            // Like DamageCoastalUnit but calls the army's DamageRandomUnit; Shoot uses it for
            // infantry left with no infantry target.
            if (aAffectFriendly)
            {
                faBottom.DamageRandomUnit(aActingUnit, new Func<Unit, Unit, CommodityItem, int>(this.GetAttackRollWithModifiers), new Func<Unit, CommodityItem>(this.TargetRandomCommodity), new Func<int, Unit, CommodityItem, bool>(this.DamageDestroyTarget));
            }
            else
            {
                faTop.DamageRandomUnit(aActingUnit, new Func<Unit, Unit, CommodityItem, int>(this.GetAttackRollWithModifiers), new Func<Unit, CommodityItem>(this.TargetRandomCommodity), new Func<int, Unit, CommodityItem, bool>(this.DamageDestroyTarget));
            }
        }
        private void ClearUnitSuppression()
        {
            // Asks both armies to clear suppression; EndSequenceRoutine skips any unit still
            // suppressed when its turn comes.
            faTop.ClearUnitSuppression();
            faBottom.ClearUnitSuppression();
        }
        private void CleanUpBattle(List<Unit> enemyAlive, List<Unit> friendlyAlive)
        {
            // Zeroes the rounds, decides the result from the living lists passed in, empties the
            // four shared lists and redraws the now empty grid, hides the round button, raises
            // Utility.ExperienceLevel by one up to a maximum of 9, and finally calls the restore
            // action from Init if there is one.
            mRoundsLeft = 0;
            Utility.BattleResult = Utility.TriState.UNDECIDED;
            // A win needs no enemies and some friendlies, and a loss the reverse. Both sides
            // empty, or both alive when the rounds run out, leaves UNDECIDED.
            if (enemyAlive.Count < 1 && friendlyAlive.Count > 0)
            {
                Utility.BattleResult = Utility.TriState.SUCCESS;
            }
            else if (enemyAlive.Count > 0 && friendlyAlive.Count < 1)
            {
                Utility.BattleResult = Utility.TriState.FAIL;
            }
            // mRoundsLeft is already 0, so the label reverts to its title.
            FillLabel(friendlyAlive, enemyAlive);
            Utility.Work.mEnemies.Clear();
            Utility.Work.mFriendlies.Clear();
            Utility.Work.mSpecFriendlies.Clear();
            Utility.Work.mSpecEnemies.Clear();
            FillGrid();
            SetRoundVisibility(Visibility.Hidden);
            if (Utility.ExperienceLevel < 9)
            {
                Utility.ExperienceLevel++;
            }
            if (mRestoreMainScreen != null)
            {
                mRestoreMainScreen();
            }
       }
        private bool IsBattleOver(List<Unit> enemyAlive, List<Unit> friendlyAlive, int endRound)
        {
            // True once rounds have fallen below endRound or either side has no living unit; with
            // endRound 1 that means 0 rounds left.
            return mRoundsLeft < endRound || enemyAlive.Count < 1 || friendlyAlive.Count < 1;
        }

        // This handles each round after a CombatRound() and it's dependencies
        private void EndSequenceRoutine(object obj)
        {
            // Blocks the calling thread for 200 ms before firing starts.
            Thread.Sleep(200);
            List<Unit> allUnits = BuildWeightedUnitList(Utility.Work.mFriendlies, Utility.Work.mSpecFriendlies, Utility.Work.mEnemies, Utility.Work.mSpecEnemies);
            Unit.LogitInfo(allUnits, NLog.LogLevel.Info, "", "EnEndSequenceRoutine: allUnits: ", IdLibrary.LogDocDepth.LIGHT);
            // Units fire in weighted order, higher weights first; a unit killed earlier in the
            // loop is skipped because IsAlive is checked when its turn comes, and a unit whose
            // type suits the scenario fires a second time.
            foreach(Unit aUnit in allUnits)
            {
                if (aUnit.IsAlive && !aUnit.IsSuppressed)
                {
                    Shoot(aUnit, allUnits);
                    if (Utility.UnitInRightMission(aUnit.UType, Utility.Work.mScenarioName))
                    {
                        Shoot(aUnit, allUnits);
                    }
                }
            }

            // The round is counted only after all firing; IsExchangeAvailable then allows a
            // friendly exchange for the next round.
            mRoundsLeft--;
            FillGrid();

            // At most one enemy unit is repositioned, then the grid is redrawn again so the swap
            // shows.
            SwapEnemies();
            FillGrid();
            List<Unit> friendlyAlive = Utility.Work.mFriendlies.FindAll(x => x.IsAlive);
            List<Unit> enemyAlive = Utility.Work.mEnemies.FindAll(x => x.IsAlive);
            FillLabel(friendlyAlive, enemyAlive);
           
            // If a side was wiped out, the button invites the click that lets DoCombatRound's
            // IsBattleOver check end the battle.
            if (friendlyAlive.Count < 1 || enemyAlive.Count < 1)
            {
                roundBtn.Content = "End Battle";
            }
        }
        private void SwapEnemies()
        {
            //swap an enemy unit if possible.
            faTop.GetSideBonuses();
            // The largest groupings are tried first, and the loop stops at the first grouping for
            // which IsSwapCandidate finds a move, so one enemy unit moves per round at most.
            List<UnitGrouping> enemyGroupings = faTop.GetGroupings();
            // sort biggest first
            enemyGroupings.Sort((a, b) => b.UnitIndexes.Count - a.UnitIndexes.Count);
            Unit fromU, toU;
            // no ref grouping, because intersperced non-added types might remain empty.
            for (int ugIdx = 0; ugIdx < enemyGroupings.Count; ugIdx++)
            {
                if (IsSwapCandidate(enemyGroupings, ugIdx, out fromU, out toU))
                {
                    SwapEnemyUnits(fromU, toU);
                    break;      // done for this round.
                }
            }
        }
        // logic for making this move are: Are there any baddies around? If so, either from reserves, or...
        // outside spot open? closer in, available friend?  farther out, available friend? 
        private bool IsSwapCandidate(List<UnitGrouping> enemyGroupings, int ugIdx, out Unit fromU, out Unit toU)
        {
            // Looks for a move that extends grouping ugIdx by one place. A grouping of 5 or more
            // is left alone. The places just before its first index and just past its last are
            // candidates; one past the front line's end, or one that ContainsIndex reports as part
            // of a grouping, is dropped, and the inner place is preferred. For example, indexes
            // [3, 4] on a front line of 10 give inner 2 and outer 5, and if index 2 is in no
            // grouping the unit at 2 becomes toU.
            UnitGrouping currUg = enemyGroupings[ugIdx];
            List<Unit> reserves = faTop.GetReserves();
            List<Unit> frontLine = faTop.GetFrontLine();
             fromU = null;
            toU = null;
            if (currUg.UnitIndexes.Count >= 5)        // 5 means contiguous in a row
            {
                return false;       // is solid.
            }
            int innerIdx = currUg.UnitIndexes[0] - 1;
            int outerIdx = currUg.UnitIndexes[currUg.UnitIndexes.Count - 1] + 1;
            if (outerIdx >= frontLine.Count)
            {
                outerIdx = -1;      // off the edge
            }
            // the protect outside indices from crossing over to other grouping index values.
            if (innerIdx >= 0 && UnitGrouping.ContainsIndex(innerIdx, currUg, enemyGroupings))
            {
                innerIdx = -1;
            }
            if (outerIdx >= 0 && UnitGrouping.ContainsIndex(outerIdx, currUg, enemyGroupings))
            {
                outerIdx = -1;
            }
            if (innerIdx < 0 && outerIdx < 0)
            {
                return false;
            }
            if (innerIdx >= 0)
            {
                toU = frontLine[innerIdx];
            }
            else
            {
                toU = frontLine[outerIdx];
            }

            // Now do the check within the list of friendlies that could be chosen.
            if (reserves.Count > 0)
            {
                for (int rIdx = 0; rIdx < reserves.Count; rIdx++)
                {
                    Unit reserveFriendly = reserves[rIdx];
                    if (reserveFriendly.UType == currUg.GroupType)
                    {
                        fromU = reserveFriendly;
                        return true;
                    }
                }
            }
            // I could have also made this a function, but no wrong direction is possible here
            for (int fIdx = 0; fIdx < frontLine.Count; fIdx++)
            {
                // is a gap or other type.
                // if it is a gap could cause more but look for the end of someone else's group?
                // but needs to be the second most populous eventually
                if ((!UnitGrouping.ContainsIndex(fIdx, null, enemyGroupings))
                    && (frontLine[fIdx].UType == currUg.GroupType))
                {
                    fromU = frontLine[fIdx];
                    return true;
                }
            }
            // No unit of the grouping's type is free, so SwapEnemies tries the next grouping.
            return false;
        }

        private void Shoot(Unit firingU, List<Unit> allUnits)
        {
            // Candidates are the living units of a different owner. Units of the three listed
            // types fire only at their own type and, with none left, take a specialist-style
            // action against the opposing army instead of shooting; every other type fires at any
            // non-specialist. If DamageUnitInList gets an empty list it does nothing.
            Unit aTargetU;
            // opposite side, but if cav or arty, must target same
            List<Unit> tempList = allUnits.FindAll(x => x.IsAlive && x.Owner != firingU.Owner);
            logger.Info("Shoot: firingU=" + firingU);
            // Recon, artillery and infantry units only fire at their own type. With none available
            // they use a specialist action instead. The bool is true when the shooter is not WHITE,
            // which makes the action hit the friendly army.
            if (firingU.UType == Unit.UnitType.RECON)
            {
                tempList = tempList.FindAll(x => x.UType == Unit.UnitType.RECON);
                if (tempList.Count < 1)
                {
                    SuppressRandomUnit(firingU, (firingU.Owner != Utility.Side.WHITE));
                    return;
                }
            }
            else if (firingU.UType == Unit.UnitType.ARTY)
            {
                tempList = tempList.FindAll(x => x.UType == Unit.UnitType.ARTY);
                if (tempList.Count < 1)
                {
                    DamageCoastalUnit(firingU, (firingU.Owner != Utility.Side.WHITE));
                    return;
                }
            }
            else if (firingU.UType == Unit.UnitType.INF)
            {
                tempList = tempList.FindAll(x => x.UType == Unit.UnitType.INF);
                if (tempList.Count < 1)
                {
                    DamageRandomUnit(firingU, (firingU.Owner != Utility.Side.WHITE));
                    return;
                }
            }
            else
            {
                // you don't shoot at spies and parashuters.
                tempList = tempList.FindAll(x => !Unit.IsSpecialist(x.UType));
            }
            DamageUnitInList(firingU, tempList, out aTargetU);
        }
        // This is the normal unit order, weighted on how many guns it fires as well as lethality.
        // its up to 10 inf type, 4 spec per side.
        private List<Unit> BuildWeightedUnitList(List<Unit> aFriendlies, List<Unit> aSpecFriendlies
            , List<Unit> aEnemies, List<Unit> aSpecEnemies)
        {
            // Builds the firing order: the first 10 entries of each main list and the first 4
            // (numParatroops * 2) of each specialist list, taking only living units, calling
            // SetWeight on each and sorting by Weight, highest first. Entries past those limits
            // never fire. List.Sort is not stable, so units of equal weight may come out in any
            // order.
            List<Unit> retList = new List<Unit>();
            int numParatroops = 2;
            int infType = 10;
            for (int fIdx = 0; fIdx < infType; fIdx++)
            {
                if (fIdx < aFriendlies.Count)
                {
                    Unit aFriendly = aFriendlies[fIdx];
                    if (aFriendly.IsAlive)
                    {
                        aFriendly.SetWeight();
                        retList.Add(aFriendly);
                    }
                }
            }
            for (int fIdx = 0; fIdx < numParatroops*2; fIdx++)
            {
                if (fIdx < aSpecFriendlies.Count)
                {
                    Unit aFriendly = aSpecFriendlies[fIdx];
                    if (aFriendly.IsAlive)
                    {
                        aFriendly.SetWeight();
                        retList.Add(aFriendly);
                    }
                }
            }
            for (int eIdx = 0; eIdx < infType; eIdx++)
            {
                if (eIdx < aEnemies.Count)
                {
                    Unit aEnemy = aEnemies[eIdx];
                    if (aEnemy.IsAlive)
                    {
                        aEnemy.SetWeight();
                        retList.Add(aEnemy);
                    }
                }
            }
            for (int fIdx = 0; fIdx < numParatroops*2; fIdx++)
            {
                if (fIdx < aSpecEnemies.Count)
                {
                    Unit aEnemy = aSpecEnemies[fIdx];
                    if (aEnemy.IsAlive)
                    {
                        aEnemy.SetWeight();
                        retList.Add(aEnemy);
                    }
                }
            }
            retList.Sort((a, b) => b.Weight - a.Weight);
            return retList;
        }
        // passes back true if the target unit died, out target dead
        private bool DamageUnitInList(Unit firingU, List<Unit> aUnits, out Unit aUnitHit)
        {
            // With no candidates or no shooter nothing is hit and false is returned. Otherwise a
            // random unit and a random commodity of it are chosen, the roll is computed for that
            // pair, and DamageDestroyTarget decides the damage and whether the unit died.
            if (aUnits.Count < 1 || firingU == null)
            {
                aUnitHit = null;
                return false;
            }
            int roll;
            int enemyIdx = Utility.rnd.Next(aUnits.Count);
            aUnitHit = aUnits[enemyIdx];
            CommodityItem aCommodityItem = TargetRandomCommodity(aUnitHit);     // lethality Included
            logger.Info("DamageUnitInList: target=" + aUnitHit + ", Commodity=" + aCommodityItem);
            roll = GetAttackRollWithModifiers(firingU, aUnitHit, aCommodityItem);
            bool retValue = DamageDestroyTarget(roll, aUnitHit, aCommodityItem);       // lethality Included
            return retValue;
        }

        /// <summary>
        /// A roll above 8 hits. Damage is 2 below 20, 3 from 20 to 31, and 6 from 32 up, so a hit
        /// of 9 to 19 does 2. If the commodity has no more than the damage left it drops to 0: if
        /// its GetLevel is then below 1 it is removed and the unit survives, otherwise the unit is
        /// marked dead and true is returned. Otherwise the amount just falls, e.g. 5 with roll 25
        /// becomes 2.
        /// </summary>
        private bool DamageDestroyTarget(int roll, Unit aUnitHit, CommodityItem commodityTargeted)
        {
            bool isHit = roll > 8;
            int damageAmt = 3;
            if (roll < 20)
            {
                damageAmt = 2;
            }
            else if (roll >= 32)
            {
                damageAmt = 6;
            }
            logger.Info("DamageDestroyTarget:1: roll=" + roll + ", isHit=" + isHit + ", dmg=" + damageAmt);
            if (isHit)
            {
                if (commodityTargeted.AmountValue <= damageAmt)
                {
                    commodityTargeted.AmountValue = 0;
                    logger.Info("DamageDestroyTarget:2: Commodity reduced to " + commodityTargeted);
                    if (commodityTargeted.GetLevel() < 1)  // 1 is the minimum keeper.
                    {
                        logger.Info("DamageDestroyTarget:2.5: removing support item: " + commodityTargeted);
                        aUnitHit.Commodities.Remove(commodityTargeted);
                    }
                    else
                    {
                        aUnitHit.IsAlive = false;
                        logger.Info("DamageDestroyTarget:3: target killed: " + aUnitHit);
                        return true;        // unit died
                    }
                }
                else
                {
                    commodityTargeted.AmountValue -= damageAmt;
                    logger.Info("DamageDestroyTarget:4: Commodity reduced to " + commodityTargeted);
                }
            }
            logger.Info("DamageDestroyTarget:5: target did not die");
            return false;
        }

        /// <summary>
        /// Chooses one of the unit's commodities uniformly with the shared Utility.rnd;
        /// Random.Next(n) returns 0 to n - 1.
        /// </summary>
        public CommodityItem TargetRandomCommodity(Unit aUnitHit)
        {
            int commodityIdx = Utility.rnd.Next(aUnitHit.Commodities.GetCount());
            return aUnitHit.Commodities[commodityIdx];
        }
        // finds the target unit before this.
        public int GetAttackRollWithModifiers(Unit firingU, Unit aUnitHit, CommodityItem commodityTargeted)
        {
            // base5Mod is +1 when the attacker's strength beats the defence strength for the
            // targeted commodity, -1 when it is lower and 0 when equal, and is worth 8 points. The
            // roll is a random 0 to 39 plus that, plus the attacker bonus, minus the defender
            // bonus. A base of 15, a stronger attacker (+8), attacker bonus 4 and defender bonus 8
            // give 19: a hit for 2 damage.
            int retRoll;
            int defenseStrength = aUnitHit.GetDefenseStrength(commodityTargeted);
            int attackStrength = firingU.GetAttackStrength();
            int base5Mod = 0;
            if (attackStrength > defenseStrength)
            {
                base5Mod = 1;
            }
            else if (attackStrength < defenseStrength)
            {
                base5Mod = -1;
            }
            int attackerBonus = GetAttackerBonus(firingU, base5Mod);
            int defenderBonus = GetDefenderBonus(aUnitHit, base5Mod);
            // AAR COSTS
            if (firingU.Owner == Utility.Side.WHITE && Utility.Work.mScenarioName == Utility.SCEN_GRIM)
            {
                // The cast truncates toward zero, so 10 becomes 7, 5 becomes 3 and -6 becomes -4.
                // This applies only to WHITE units in the "Grim" scenario.
                attackerBonus = (int)(attackerBonus * 0.7);
            }
            // The same reduction for a WHITE defender in that scenario.
            if (aUnitHit.Owner == Utility.Side.WHITE && Utility.Work.mScenarioName == Utility.SCEN_GRIM)
            {
                defenderBonus = (int)(defenderBonus * 0.7);
            }

            int baseRoll = Utility.rnd.Next(40);
            retRoll = baseRoll + (base5Mod * 8) + attackerBonus - defenderBonus;
            logger.Info("GetAttackRollWithModifiers: basroll=" + baseRoll + ", modx8=" + (base5Mod * 8)
                                          + ", atkBonus=" + attackerBonus + ", defBonus=" + defenderBonus + ", roll=" + retRoll);

            return retRoll;
        }
        private int GetDefenderBonus(Unit aUnitHit, int mod)
        {
            // Sums the target's defence bonuses: 4 per unity star, 4 if it has support, and its
            // army's defence side bonus.
            int defUnityBonus = aUnitHit.HasUnityStar() * 4;
            int defHasSupportBonus = ((aUnitHit.HasSupport()) ? 4 : 0);
            // diff bonus is taken care of in the ground display combat.
            int defSideBonus = GetSideBonus(aUnitHit, false);
            int retDefBonus = defUnityBonus + defHasSupportBonus + defSideBonus;
            logger.Info("GetDefenderBonus: defUnity=" + defUnityBonus + ", defHasSupport=" + defHasSupportBonus
                                          + ", defSideBonus=" + defSideBonus + ", rslt=" + retDefBonus);
            return retDefBonus;
        }

        private int GetAttackerBonus(Unit firingU, int mod)
        {
            // Sums the shooter's bonuses: the difficulty bonus from GetAtkDiffBonus, 4 per unity
            // star, 4 if it has support, and its army's attack side bonus. Two unity stars and
            // support with no other bonus give 12.
            int atkUnityBonus = firingU.HasUnityStar() * 4;
            int atkDifficultyBonus = GetAtkDiffBonus(firingU);
            int atkHasSupportBonus = ((firingU.HasSupport()) ? 4 : 0);
            int atkSideBonus = GetSideBonus(firingU, true);
            int retAttackerBonus = atkDifficultyBonus + atkUnityBonus + atkHasSupportBonus + atkSideBonus;
            logger.Info("GetAttackerBonus: atkDifficulty=" + atkDifficultyBonus + ", atkUnity=" + atkUnityBonus
                               + ", atkHasSupport=" + atkHasSupportBonus + ", atkSideBonus=" + atkSideBonus + ", rslt=" + retAttackerBonus);
            return retAttackerBonus;
        }
        //  Only the defender checks the hi and lo commodities, others check for category attributes on the one unit?
        private int GetDefDiffBonus(Unit aUnitHit, CommodityItem commodityTargeted)
        {
            // Applies only to a unit on the side of Utility.Work.Players[0]; any other owner gets
            // 0. The targeted commodity's category picks a pair of attribute ids in
            // Utility.Work.Gacl: if the first is found and chosen the bonus is +6, else if the
            // second is found and chosen it is -6, else 0. Categories other than the four listed
            // give 0.
            if (aUnitHit.Owner != Utility.Work.Players[0].SideValue)
            {
                return 0;
            }
            GameAttributeComplexItem aGaci;
            GameAttributeItem aGai;
            int hiTankBonus = 0, hiTroopBonus = 0, hiTransBonus = 0, hiArtyBonus = 0;
            if (commodityTargeted.Category == "Tank")
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(1, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTankBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(104, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTankBonus = -1 * 6;
                }
            }
            else if (commodityTargeted.Category == "Troop")
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(3, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTroopBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(105, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTroopBonus = -1 * 6;
                }
            }
            else if (commodityTargeted.Category == "Trans")
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(5, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTransBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(108, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTransBonus = -1 * 6;
                }
            }
            else if (commodityTargeted.Category == "Arty")
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(2, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiArtyBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(106, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiArtyBonus = -1 * 6;
                }
            }
            return (hiTankBonus + hiTroopBonus + hiTransBonus + hiArtyBonus);
        }
        private int GetAtkDiffBonus(Unit firingU)
        {
            // Like GetDefDiffBonus, but it checks every category the shooter carries instead of
            // one targeted commodity, adding +6 or -6 for each of the four categories present, so
            // the result ranges from -24 to +24. A shooter with Tank and Troop commodities whose
            // Tank pair has its first id chosen and Troop pair its second gives 6 - 6 = 0.
            if (firingU.Owner != Utility.Work.Players[0].SideValue)
            {
                return 0;
            }
            GameAttributeComplexItem aGaci;
            GameAttributeItem aGai;
            int hiTankBonus = 0, hiTroopBonus = 0, hiTransBonus = 0, hiArtyBonus = 0;
            CommodityItem aCi = firingU.Commodities.GetCategory("Tank");
            if (aCi != null)
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(1, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTankBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(104, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTankBonus = -1 * 6;
                }
            }
            aCi = firingU.Commodities.GetCategory("Troop");
            if (aCi != null)
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(3, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTroopBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(105, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTroopBonus = -1 * 6;
                }
            }
            aCi = firingU.Commodities.GetCategory("Trans");
            if (aCi != null)
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(5, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTransBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(108, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiTransBonus = -1 * 6;
                }
            }
            aCi = firingU.Commodities.GetCategory("Arty");
            if (aCi != null)
            {
                if (Utility.Work.Gacl.GetComplexByAttributeId(2, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiArtyBonus = 6;
                }
                else if (Utility.Work.Gacl.GetComplexByAttributeId(106, out aGaci, out aGai) && aGai.IsChosenValue)
                {
                    hiArtyBonus = -1 * 6;
                }
            }
            return (hiTankBonus + hiTroopBonus + hiTransBonus + hiArtyBonus);
        }

        private int GetSideBonus(Unit aUnit, bool aIsAttacking)
        {
            int sideBonus;
            // WHITE uses the bonuses built from the bottom army and every other owner uses the top
            // army's. aIsAttacking selects which bonus values are summed.
            if (aUnit.Owner == Utility.Side.WHITE)
            {
                sideBonus = BonusItem.GetBonusSum(mFriendlyBonuses, aIsAttacking);
            }
            else
            {
                sideBonus = BonusItem.GetBonusSum(mEnemyBonuses, aIsAttacking);
            }
            return sideBonus;
        }


        // Displays don't do anything in Battle Mode
        private void DoNothingRoutine(object obj) { }

        #endregion
        #endregion

        #region Utility Methods

        private void FillLabel(List<Unit> friendlyAlive, List<Unit> enemyAlive)
        {
            // The label shows the rounds left only while a battle is running with living units on
            // both sides; otherwise it shows the title text.
            if (mRoundsLeft > 0 && friendlyAlive.Count > 0 && enemyAlive.Count > 0)
            {
                armyLbl.Content = "Rounds Left: " + mRoundsLeft;
            }
            else
            {
                armyLbl.Content = "Field Armies";
            }
        }
        #endregion

        #region Tests
        public void SayHello()
        {
            // Test helper: enlarges gcTop to 1500 by 1500 and places a blue-on-pink label at 200,
            // 200 through AddLabelToCanvas.
            Label lab = new Label
            {
                Content = "HELLO",
                Foreground = Brushes.Blue,
                Background = Brushes.Pink
            };
            gcTop.Width = 1500;
            gcTop.Height = 1500;
            string labelId;
            gcTop.AddLabelToCanvas(lab, 200, 200, 100, out labelId);

        }
        #endregion
    }
}
