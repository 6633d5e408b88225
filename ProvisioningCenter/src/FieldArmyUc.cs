using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using ProvisioningLib;
using WpfGameLib;

namespace ProvisioningCenter
{
    /// <summary>
    /// One side's army on the battle grid (BattleGrid faTop/faBottom, SpecialistGrid faTop/faBottom).
    /// The units it holds are laid out a row of columns at a time: the first rows are the front line,
    /// the rest are reserves. TOP_DOWN puts the front line at the top (an army below the middle),
    /// BOTTOM_UP at the bottom (an army above the middle), so both front lines face the middle.
    /// Each unit is drawn with Unit.CreateLocalUnitRect at its own 600x300 size on a RectCanvas; a
    /// Viewbox scales the whole canvas to the space the control gets.
    /// </summary>
    public class FieldArmyUc : UserControl
    {
        public enum LayoutDirection { TOP_DOWN, BOTTOM_UP }

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        // The size Unit.CreateLocalUnitRect draws a unit at, and the space between cells.
        private const int UNIT_W = 600, UNIT_H = 300, CELL_GAP = 40, RESERVE_GAP = 150;
        // A roll above this hits, the same bar as BattleGrid.DamageDestroyTarget.
        private const int HIT_ROLL = 8;
        private const int FLASH_MS = 150;
        private const string DRAG_FORMAT = "ProvisioningCenter.FieldArmyUc.Unit";

        private readonly RectCanvas gc = new RectCanvas();
        // mRects[i] draws mUnits[i]; both are refilled by Redraw.
        private readonly List<Unit> mUnits = new List<Unit>();
        private readonly List<Rectangle> mRects = new List<Rectangle>();
        private LayoutDirection mDirection = LayoutDirection.TOP_DOWN;
        private int mNumCols = 1, mFrontRows = 1;
        private Action<Unit, Unit, bool> mSwap;
        private Func<bool> mCanSwap;
        private Unit mDragUnit;
        private Point mDragStart;

        public FieldArmyUc()
        {
            Content = new Viewbox() { Child = gc, Stretch = Stretch.Uniform };
        }

        /// <summary>
        /// aNumCols is the number of units in a row. aSwap is called with (dragged, dropped on, false)
        /// when a friendly unit is dropped on another and aCanSwap says exchanges are allowed.
        /// The units held are kept.
        /// </summary>
        public void Init(LayoutDirection aDirection, Action<Unit, Unit, bool> aSwap, Func<bool> aCanSwap, int aNumCols)
        {
            mDirection = aDirection;
            mSwap = aSwap;
            mCanSwap = aCanSwap;
            mNumCols = Math.Max(1, aNumCols);
            Redraw();
        }

        /// <summary>
        /// Empties the display; aClearUnits also lets go of the units held.
        /// </summary>
        public void ClearGrid(bool aClearUnits)
        {
            if (aClearUnits)
            {
                mUnits.Clear();
            }
            gc.Children.Clear();
            mRects.Clear();
        }

        /// <summary>
        /// Adds the living units of aUnits (the same objects, so the effects below reach the caller's
        /// lists), aNumCols to a row with the first aFrontRows rows as the front line, and redraws.
        /// The dead are left out: the grid shows the army as it will fight the next round.
        /// </summary>
        public void AddDisplayUnits(List<Unit> aUnits, int aNumCols, int aFrontRows)
        {
            SetShape(aNumCols, aFrontRows);
            mUnits.AddRange(aUnits.Where(x => x.IsAlive));
            Redraw();
        }

        /// <summary>
        /// Adds one unit behind those held, laid out as AddDisplayUnits does; aRedraw draws it now.
        /// </summary>
        public void AddUnit(Unit aUnit, bool aRedraw, int aNumCols, int aFrontRows)
        {
            SetShape(aNumCols, aFrontRows);
            mUnits.Add(aUnit);
            if (aRedraw)
            {
                Redraw();
            }
        }

        public List<Unit> GetFrontLine()
        {
            return mUnits.Take(FrontCount()).ToList();
        }

        public List<Unit> GetReserves()
        {
            return mUnits.Skip(FrontCount()).ToList();
        }

        /// <summary>
        /// The runs of two or more units of one type in the front line; UnitIndexes index GetFrontLine.
        /// </summary>
        public List<UnitGrouping> GetGroupings()
        {
            return UnitGrouping.Load(GetFrontLine());
        }

        /// <summary>
        /// The grouping bonuses (three or more of a type, the biggest run per type).
        /// </summary>
        public List<BonusItem> GetSideBonuses()
        {
            return BonusItem.GetSideBonuses(GetGroupings());
        }

        /// <summary>
        /// The grouping bonuses, then the front line's unity star and support bonuses.
        /// </summary>
        public List<BonusItem> CreateSideUnitBonuses()
        {
            List<BonusItem> bonuses = GetSideBonuses();
            bonuses.AddRange(BonusItem.GetUnitBonuses(GetFrontLine()));
            return bonuses;
        }

        /// <summary>
        /// Rims each unit that will act this round in turn, the front line only or, with
        /// aIncludeReserves, every unit held (specialists act from behind the line), then calls
        /// aEndRoutine(this). Dead and suppressed units are passed over. The flash runs on a
        /// DispatcherTimer, so this returns at once; what aEndRoutine throws is logged and shown.
        /// </summary>
        public void FlashGroup(Action<object> aEndRoutine, bool aIncludeReserves)
        {
            int count = Math.Min(aIncludeReserves ? mUnits.Count : FrontCount(), mRects.Count);
            List<Rectangle> toFlash = new List<Rectangle>();
            for (int i = 0; i < count; i++)
            {
                if (mUnits[i].IsAlive && !mUnits[i].IsSuppressed)
                {
                    toFlash.Add(mRects[i]);
                }
            }

            int next = 0;
            DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(FLASH_MS) };
            timer.Tick += (s, e) =>
            {
                if (next > 0)
                {
                    toFlash[next - 1].Stroke = null;
                }
                if (next < toFlash.Count)
                {
                    toFlash[next].Stroke = Brushes.Gold;
                    toFlash[next].StrokeThickness = 30;
                    next++;
                    return;
                }
                timer.Stop();
                if (aEndRoutine != null)
                {
                    WglUtility.Arg1ExceptionLogging(aEndRoutine, this, "FieldArmyUc.FlashGroup", "Battle round");
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Each living, unsuppressed specialist held acts on the other side's ground army: a SPY
        /// suppresses, a SHIP damages a front line unit, an AIR unit damages any unit. The bool passed
        /// on is aAffectFriendly: true when these are the enemy's specialists.
        /// </summary>
        public void SpecialistsAffectGround(bool aAffectFriendly, Action<Unit, bool> aSuppressRandomUnit,
            Action<Unit, bool> aDamageCoastalUnit, Action<Unit, bool> aDamageRandomUnit)
        {
            foreach (Unit u in mUnits)
            {
                if (!u.IsAlive || u.IsSuppressed)
                {
                    continue;
                }
                switch (u.UType)
                {
                    case Unit.UnitType.SPY:
                        aSuppressRandomUnit?.Invoke(u, aAffectFriendly);
                        break;
                    case Unit.UnitType.SHIP:
                        aDamageCoastalUnit?.Invoke(u, aAffectFriendly);
                        break;
                    case Unit.UnitType.AIR:
                        aDamageRandomUnit?.Invoke(u, aAffectFriendly);
                        break;
                }
            }
        }

        /// <summary>
        /// aActing rolls (aGetRoll) against a commodity (aTargetCommodity) of a random living,
        /// unsuppressed front line unit; a roll above 8 suppresses it, so it does not fire this round.
        /// </summary>
        public void SuppressRandomUnit(Unit aActing, Func<Unit, Unit, CommodityItem, int> aGetRoll,
            Func<Unit, CommodityItem> aTargetCommodity)
        {
            Unit target = PickTarget(GetFrontLine().FindAll(x => !x.IsSuppressed));
            if (target == null)
            {
                return;
            }
            CommodityItem ci = aTargetCommodity(target);
            int roll = aGetRoll(aActing, target, ci);
            target.IsSuppressed = roll > HIT_ROLL;
            logger.Info("SuppressRandomUnit: acting=" + aActing + ", target=" + target + ", roll=" + roll);
            ShowStates();
        }

        /// <summary>
        /// aActing fires at a random living front line unit (the coast it can reach); aDamage applies
        /// the roll to the targeted commodity.
        /// </summary>
        public void DamageCoastalUnit(Unit aActing, Func<Unit, Unit, CommodityItem, int> aGetRoll,
            Func<Unit, CommodityItem> aTargetCommodity, Func<int, Unit, CommodityItem, bool> aDamage)
        {
            DamageUnit(GetFrontLine(), aActing, aGetRoll, aTargetCommodity, aDamage);
        }

        /// <summary>
        /// aActing fires at a random living unit, front line or reserves.
        /// </summary>
        public void DamageRandomUnit(Unit aActing, Func<Unit, Unit, CommodityItem, int> aGetRoll,
            Func<Unit, CommodityItem> aTargetCommodity, Func<int, Unit, CommodityItem, bool> aDamage)
        {
            DamageUnit(mUnits, aActing, aGetRoll, aTargetCommodity, aDamage);
        }

        public void ClearUnitSuppression()
        {
            mUnits.ForEach(x => x.IsSuppressed = false);
            ShowStates();
        }

        #region Private

        private int FrontCount()
        {
            return mNumCols * mFrontRows;
        }

        private void SetShape(int aNumCols, int aFrontRows)
        {
            mNumCols = Math.Max(1, aNumCols);
            mFrontRows = Math.Max(1, aFrontRows);
        }

        private void DamageUnit(List<Unit> aFitting, Unit aActing, Func<Unit, Unit, CommodityItem, int> aGetRoll,
            Func<Unit, CommodityItem> aTargetCommodity, Func<int, Unit, CommodityItem, bool> aDamage)
        {
            Unit target = PickTarget(aFitting);
            if (target == null)
            {
                return;
            }
            CommodityItem ci = aTargetCommodity(target);
            int roll = aGetRoll(aActing, target, ci);
            bool died = aDamage(roll, target, ci);
            logger.Info("DamageUnit: acting=" + aActing + ", target=" + target + ", roll=" + roll + ", died=" + died);
            ShowStates();
        }

        /// <summary>
        /// A random living unit of aUnits that has a commodity to aim at, or null.
        /// </summary>
        private static Unit PickTarget(List<Unit> aUnits)
        {
            List<Unit> fitting = aUnits.FindAll(x => x.IsAlive && x.Commodities.GetCount() > 0);
            return (fitting.Count > 0) ? fitting[Utility.rnd.Next(fitting.Count)] : null;
        }

        /// <summary>
        /// Draws the units held, and a dashed outline for each empty front line slot.
        /// </summary>
        private void Redraw()
        {
            ClearGrid(false);
            int frontCount = FrontCount();
            int reserveRows = (Math.Max(0, mUnits.Count - frontCount) + mNumCols - 1) / mNumCols;
            double height = (mFrontRows + reserveRows) * (UNIT_H + CELL_GAP) + (reserveRows > 0 ? RESERVE_GAP : 0);
            gc.Width = mNumCols * (UNIT_W + CELL_GAP);
            gc.Height = height;

            for (int slot = 0; slot < Math.Max(frontCount, mUnits.Count); slot++)
            {
                int row = slot / mNumCols;
                int col = slot % mNumCols;
                double y = row * (UNIT_H + CELL_GAP) + (row >= mFrontRows ? RESERVE_GAP : 0);
                if (mDirection == LayoutDirection.BOTTOM_UP)
                {
                    y = height - y - (UNIT_H + CELL_GAP);
                }
                Rectangle rect;
                if (slot < mUnits.Count)
                {
                    rect = mUnits[slot].CreateLocalUnitRect(row, col);
                    rect.ToolTip = mUnits[slot].ToTooltipStr();
                    mRects.Add(rect);
                }
                else
                {
                    rect = new Rectangle() { Width = UNIT_W, Height = UNIT_H, Stroke = Brushes.Gray,
                        StrokeThickness = 8, StrokeDashArray = new DoubleCollection() { 4, 4 } };
                }
                string reason;
                gc.AddShapeToCanvas(rect, col * (UNIT_W + CELL_GAP) + CELL_GAP / 2, y + CELL_GAP / 2, 1, out reason);
            }
            ShowStates();
        }

        /// <summary>
        /// Dead units are drawn faint and suppressed ones half faint.
        /// </summary>
        private void ShowStates()
        {
            for (int i = 0; i < mRects.Count; i++)
            {
                mRects[i].Opacity = !mUnits[i].IsAlive ? 0.25 : (mUnits[i].IsSuppressed ? 0.5 : 1.0);
            }
        }

        private Unit UnitAt(object aSource)
        {
            int i = mRects.IndexOf(aSource as Rectangle);
            return (i >= 0) ? mUnits[i] : null;
        }

        private bool IsFriendlyAlive(Unit aUnit)
        {
            return aUnit != null && aUnit.IsAlive && aUnit.Owner == Utility.Side.WHITE;
        }

        private bool CanSwap()
        {
            return mSwap != null && mCanSwap != null && mCanSwap();
        }

        // A drop is taken when a friendly unit of this army is dropped on another friendly unit of it.
        private bool GetDropPair(DragEventArgs e, out Unit aFrom, out Unit aTo)
        {
            aFrom = e.Data.GetData(DRAG_FORMAT) as Unit;
            aTo = UnitAt(e.OriginalSource);
            return aFrom != aTo && IsFriendlyAlive(aTo) && mUnits.Contains(aFrom) && CanSwap();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            Unit u = UnitAt(e.OriginalSource);
            mDragUnit = IsFriendlyAlive(u) ? u : null;
            mDragStart = e.GetPosition(this);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (mDragUnit == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(this) - mDragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            Unit dragged = mDragUnit;
            mDragUnit = null;
            if (CanSwap())
            {
                DragDrop.DoDragDrop(this, new DataObject(DRAG_FORMAT, dragged), DragDropEffects.Move);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            Unit from, to;
            e.Effects = GetDropPair(e, out from, out to) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            Unit from, to;
            if (GetDropPair(e, out from, out to))
            {
                e.Handled = true;
                WglUtility.Arg1ExceptionLogging(x => mSwap(from, to, false), null, "FieldArmyUc.OnDrop", "Unit exchange");
            }
        }

        #endregion
    }
}
