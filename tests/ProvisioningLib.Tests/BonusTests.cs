/*
 * Builds front lines from unit types, with or without named items, and checks the groupings, side
 * bonus cards, attack and defense sums and per-unit bonuses the library derives from them. Each
 * test builds its own list, so nothing passes between tests, and the expected tuples fix the order
 * of the cards as well as their amounts.
 */
using System.Collections.Generic;
using System.Linq;
using ProvisioningLib;
using Xunit;
using static ProvisioningLib.BonusItem.Bonus;
using UT = ProvisioningLib.Unit.UnitType;

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// Battle bonuses: a front line is cut into UnitGroupings, groupings of three or more become side
    /// bonus cards (GetSideBonuses), and GetBonusSum turns them into the side bonus of an attack roll
    /// (BattleGrid.GetSideBonus). GetUnitBonuses counts unity stars and support items.
    /// </summary>
    public class BonusTests
    {
        /// <summary>
        /// Each named item gets 3 for both of its first two amounts, zeros for the next two, and
        /// the category CatFromName gives, so items differ only by name and level.
        /// </summary>
        static Unit U(UT type, params string[] names) => new Unit { UType = type,
            Commodities = new CommodityList(names.Select(n => new CommodityItem(n, 3, 3, 0, 0, CommodityItem.CatFromName(n))).ToList(), 0) };

        /// <summary>
        /// Units with no items, for tests that look only at unit types.
        /// </summary>
        static List<Unit> Line(params UT[] types) => types.Select(t => U(t)).ToList();

        [Fact]
        public void FrontLineGroupingsGiveTheSideItsAttackAndDefenseBonus()
        {
            // Three tanks, four infantry, one artillery and two recon: only the first two runs
            // reach three units.
            var line = Line(UT.TANK, UT.TANK, UT.TANK, UT.INF, UT.INF, UT.INF, UT.INF, UT.ARTY, UT.RECON, UT.RECON);

            var bonuses = BonusItem.GetSideBonuses(UnitGrouping.Load(line));

            // The lone artillery and the recon pair give no card, and each card's amount is its
            // run length, 3 and 4.
            Assert.Equal(new[] { (ARMOR_PUNCH, 3), (INF_SHIELD, 4) }, bonuses.Select(b => (b.BonusType, b.Amt)));
            Assert.Equal(4, BonusItem.GetBonusSum(bonuses, true));    // armor punch of 3 tanks
            Assert.Equal(6, BonusItem.GetBonusSum(bonuses, false));   // infantry shield of 4
        }

        [Fact]
        public void GroupingsAreRunsOfTwoOrMoreAndOnlyTanksAndArtilleryAttack()
        {
            // The lone tank at index 2 and the lone spy at 7 form no grouping, so index 2 belongs
            // to no group below.
            var groups = UnitGrouping.Load(Line(UT.INF, UT.INF, UT.TANK, UT.INF, UT.INF, UT.ARTY, UT.ARTY, UT.SPY));

            Assert.Equal(new[] { (UT.INF, "0,1", false), (UT.INF, "3,4", false), (UT.ARTY, "5,6", true) },
                groups.Select(g => (g.GroupType, string.Join(",", g.UnitIndexes), g.IsOffense)));
            Assert.True(UnitGrouping.ContainsIndex(6, null, groups));
            Assert.False(UnitGrouping.ContainsIndex(6, groups[2], groups));   // its own group is skipped
            Assert.False(UnitGrouping.ContainsIndex(2, null, groups));
            Assert.Empty(UnitGrouping.Load(new List<Unit>()));
        }

        [Fact]
        public void SideBonusKeepsTheBiggestGroupingPerTypeCappedAtFive()
        {
            // Listed in an order unlike the output: the seven-artillery run beats the three, and
            // the four-recon run beats the three.
            var groupings = new List<UnitGrouping> {
                new UnitGrouping(UT.ARTY, new List<int> { 0, 1, 2 }, true),
                new UnitGrouping(UT.RECON, new List<int> { 3, 4, 5, 6 }, false),
                new UnitGrouping(UT.ARTY, new List<int> { 7, 8, 9, 10, 11, 12, 13 }, true),
                new UnitGrouping(UT.RECON, new List<int> { 14, 15, 16 }, false),
                new UnitGrouping(UT.SPY, new List<int> { 17, 18, 19 }, false),
                new UnitGrouping(UT.TANK, new List<int> { 20, 21 }, true) };

            var bonuses = BonusItem.GetSideBonuses(groupings);

            // The 7 is cut to 5; the spy run of 3 and the tank pair give no card.
            Assert.Equal(new[] { (RECON_SCREEN, 4), (ARTY_STRIKE, 5) }, bonuses.Select(b => (b.BonusType, b.Amt)));
            // Attack takes the artillery strike, 8; defense takes the recon screen, 6.
            Assert.Equal(8, BonusItem.GetBonusSum(bonuses, true));
            Assert.Equal(6, BonusItem.GetBonusSum(bonuses, false));
            // Unity and food cards add nothing to the attack sum.
            Assert.Equal(0, BonusItem.GetBonusSum(new List<BonusItem> { new BonusItem(UNITY, 3), new BonusItem(FOOD, 2) }, true));
        }

        [Fact]
        public void UnitBonusesCountUnityStarsAndSupportItemsPerUnit()
        {
            var line = new List<Unit> {
                U(UT.TANK, "Tankc2", "Troop2", "Food0"),   // all main items at level 2: unity star
                U(UT.RECON, "Troop1", "Ammo0"),             // level 1: no star
                U(UT.INF, "Weapon3", "Chaplain0"),
                U(UT.ARTY, "Arty3", "Troop0", "Food0") };   // any-level troop breaks the star

            var bonuses = BonusItem.GetUnitBonuses(line);

            // Two units hold a unity star and two carry food; Chaplain0 counts as spiritual.
            Assert.Equal(new[] { (UNITY, 2), (FOOD, 2), (AMMO, 1), (SPIRITUAL, 1) }, bonuses.Select(b => (b.BonusType, b.Amt)));
            // HasUnityStar gives the star's level, 2 for the tank and 3 for the infantry, and 0
            // where there is none.
            Assert.Equal(new[] { 2, 0, 3, 0 }, line.Select(u => u.HasUnityStar()));
        }
    }
}
