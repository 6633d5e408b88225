/*
 * A two-panel WPF control shows specialist units, with enemies in the top panel and friendlies in
 * the bottom panel, both drawn from the shared lists Utility.Work.mSpecEnemies and
 * Utility.Work.mSpecFriendlies. Init must run after construction, because it stores the callbacks
 * and prepares both panels before FillGrid or any swap uses them. FillGrid clears and redraws both
 * panels from the shared lists. SwapFriendlyUnits reorders the friendly list, records the swapped
 * pair for undo, counts exchanges and rebuilds the friendly bonuses.
 */
using ProvisioningLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Utility = ProvisioningLib.Utility;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for SpecialistGrid.xaml
    /// </summary>
    public partial class SpecialistGrid : UserControl
    {
        /// <summary>
        /// Init sets these callbacks; the last three are passed unchanged to both panels by
        /// SpecialistsAffectGround.
        /// </summary>
        private Action mRestoreMainScreen;
        private Action<Unit, bool> mSuppressRandomUnit;
        private Action<Unit, bool> mDamageCoastalUnit;
        private Action<Unit, bool> mDamageRandomUnit;

        private List<BonusItem> mFriendlyBonuses;
        private List<BonusItem> mEnemyBonuses;

        /// <summary>
        /// Rises once for each swap that changes the friendly list; the undo path resets it to
        /// zero.
        /// </summary>
        private int mExchangesThisRound;

        /// <summary>
        /// These hold the last swapped pair so DoUndo can swap the same two units back.
        /// </summary>
        private Unit mFromSave;
        private Unit mToSave;

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public SpecialistGrid()
        {
            InitializeComponent();

            mFriendlyBonuses = new List<BonusItem>();
            mEnemyBonuses = new List<BonusItem>();

            faTop.Background = Brushes.SkyBlue;
            faBottom.Background = Brushes.SkyBlue;

            mFromSave = null;
            mToSave = null;
        }

        internal void Init(Action aRestoreMainScreen,
            Action<Unit, bool> aSuppressRandomUnit,
            Action<Unit, bool> aDamageCoastalUnit,
            Action<Unit, bool> aDamageRandomUnit)
        {
            mRestoreMainScreen = aRestoreMainScreen;
            mSuppressRandomUnit = aSuppressRandomUnit;
            mDamageCoastalUnit = aDamageCoastalUnit;
            mDamageRandomUnit = aDamageRandomUnit;

            SetSwapSaves(null, null);

            // Both panels call back into SwapFriendlyUnits and IsInBattle, but only the bottom
            // (friendly) panel accepts drops.
            faTop.Init(FieldArmyUc.LayoutDirection.BOTTOM_UP, SwapFriendlyUnits, IsInBattle, 2);
            faBottom.Init(FieldArmyUc.LayoutDirection.TOP_DOWN, SwapFriendlyUnits, IsInBattle, 2);

            faBottom.AllowDrop = true;
        }

        private void SetSwapSaves(Unit aFromUnit, Unit aToUnit)
        {
            mFromSave = aFromUnit;
            mToSave = aToUnit;
        }

        public void ClearGrid(bool aClearUnits)
        {
            faTop.ClearGrid(true);
            faBottom.ClearGrid(true);
        }

        /// <summary>
        /// have it all set to go with the various lists defined for both sides... 
        /// </summary>
        public void FillGrid()
        {
            // Emptying both panels first keeps units from appearing twice when the grid is
            // redrawn.
            ClearGrid(false);

            faTop.AddDisplayUnits(Utility.Work.mSpecEnemies, 2, 2);
            faBottom.AddDisplayUnits(Utility.Work.mSpecFriendlies, 2, 2);
        }

        public void LoadBonusList(List<BonusItem> aBonuses, bool aIsFriendly)
        {
        }

        public void SwapFriendlyUnits(Unit aFrom, Unit aTo, bool aIsUndo)
        {
            // No swap, redraw or bonus rebuild happens unless IsExchangeAvailable returns true.
            if (IsExchangeAvailable() == false)
                return;

            int lFromInx = Utility.Work.mSpecFriendlies.FindIndex(x => x == aFrom);
            int lToInx = Utility.Work.mSpecFriendlies.FindIndex(x => x == aTo);

            // FindIndex gives -1 for a unit not in the list, so both units must be found. For
            // example, swapping A and C in [A,B,C] uses indexes 0 and 2, gives [C,B,A] and adds
            // one to the counter.
            if ((lFromInx >= 0) && (lToInx >= 0))
            {
                Unit lTempUnit = Utility.Work.mSpecFriendlies[lFromInx];

                Utility.Work.mSpecFriendlies[lFromInx] = Utility.Work.mSpecFriendlies[lToInx];
                Utility.Work.mSpecFriendlies[lToInx] = lTempUnit;

                mExchangesThisRound++;
            }

            // The grid is redrawn even when no units were swapped.
            FillGrid();

            // A normal swap records its pair for undo, while an undo clears the saved pair and the
            // count.
            if (aIsUndo == false)
                SetSwapSaves(aFrom, aTo);
            else
            {
                mFromSave = null;
                mToSave = null;
                mExchangesThisRound = 0;
            }

            // Bonuses are rebuilt from the bottom panel after the redraw, so they follow the new
            // order.
            mFriendlyBonuses = faBottom.CreateSideUnitBonuses();
            LoadBonusList(mFriendlyBonuses, true);
        }


        public void SwapEnemyUnits(Unit aFrom, Unit aTo)
        {
            // Swaps in Utility.Work.mEnemies in place and does not redraw the grid or count an
            // exchange.
            int lFromInx = Utility.Work.mEnemies.FindIndex(x => x == aFrom);
            int lToInx = Utility.Work.mEnemies.FindIndex(x => x == aTo);

            if ((lFromInx >= 0) && (lToInx >= 0))
            {
                Unit lTempUnit = Utility.Work.mEnemies[lFromInx];

                Utility.Work.mEnemies[lFromInx] = Utility.Work.mEnemies[lToInx];
                Utility.Work.mEnemies[lToInx] = lTempUnit;
            }
        }

        public void AddUnit(Unit aUnit, bool aAddToGrid)
        {
            // WHITE units go to the friendly list and bottom panel, and all other owners go to the
            // enemy side. The list gets a new Unit built from aUnit, but the panel gets aUnit
            // itself.
            if (aUnit.Owner == Utility.Side.WHITE)
            {
                Utility.Work.mSpecFriendlies.Add(new Unit(aUnit));
                if (aAddToGrid)
                    faBottom.AddUnit(aUnit, true, 2, 2);
            }
            else
            {
                Utility.Work.mSpecEnemies.Add(new Unit(aUnit));
                if (aAddToGrid)
                    faTop.AddUnit(aUnit, true, 2, 2);
            }
        }

        public void SetRoundVisibility(Visibility aVisible)
        {
        }

        public bool IsExchangeAvailable()
        {
            return false;
        }

        public bool IsInBattle()
        {
            return false;
        }

        private void DoUndo()
        {
            // The reversed pair is passed as an undo, which zeroes the counter within
            // SwapFriendlyUnits as well.
            mExchangesThisRound--;

            SwapFriendlyUnits(mToSave, mFromSave, true);
            mExchangesThisRound = 0;
        }


        internal void FlashGroup(Action<object> aEndRoutine)
        {
            faTop.FlashGroup(aEndRoutine, true);
            faBottom.FlashGroup(aEndRoutine, true);
        }

        public void SpecialistsAffectGround()
        {
            // The first argument is true for the top (enemy) panel and false for the bottom one.
            faTop.SpecialistsAffectGround(true, mSuppressRandomUnit, mDamageCoastalUnit, mDamageRandomUnit);
            faBottom.SpecialistsAffectGround(false, mSuppressRandomUnit, mDamageCoastalUnit, mDamageRandomUnit);
        }

        public void SayHello()
        {
            // Enlarges the top canvas to 1500 by 1500, then places a fixed label at 200, 200.
            Label lLab = new Label() { Content = "HELLO", Foreground = Brushes.Blue, Background = Brushes.Pink };

            gcTop.Width = 1500;
            gcTop.Height = 1500;

            string lLabelName;
            gcTop.AddLabelToCanvas(lLab, 200, 200, 100, out lLabelName);
        }
    }
}
