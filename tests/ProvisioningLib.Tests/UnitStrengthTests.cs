/*
 * Checks how Unit values its items, using units built only from CommodityItem lists: the gain and
 * shortfall penalty of UnitGain, attack strength, defense strength per targeted item, hit points,
 * and the order in which GetItemToExperience picks items to raise. Each test builds fresh units
 * through U and C, so no state is shared between tests.
 */
using System.Linq;
using ProvisioningLib;
using Xunit;

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// What a unit is worth: UnitGain when it leaves the board (MainWindow.RightButtonUpAction),
    /// attack and defense strength in a battle roll (BattleGrid.GetAttackRollWithModifiers) and its
    /// hit points, and experience spent on it (MainWindow.MoveTheSupply).
    /// </summary>
    public class UnitStrengthTests
    {
        /// <summary>
        /// Builds an item with the given amount and maximum, two zero fields, and the category
        /// CatFromName derives from the name, so a test only has to name the item.
        /// </summary>
        static CommodityItem C(string name, int amount, int max) => new CommodityItem(name, amount, max, 0, 0, CommodityItem.CatFromName(name));

        /// <summary>
        /// Only Commodities is set; every other Unit member keeps its default.
        /// </summary>
        static Unit U(params CommodityItem[] items) => new Unit { Commodities = new CommodityList(items.ToList(), 0) };

        [Fact]
        public void UnitGainPaysByLevelAndTakesPenaltiesForShortfallAndAnyLevel()
        {
            // Troop2 full: base 6. Tankc3 at 2/3: base 8 halved, 4 lost. Trans0 (any level): 4 quartered, 3 lost.
            int gain = U(C("Troop2", 3, 3), C("Tankc3", 2, 3), C("Trans0", 3, 3)).UnitGain(out int minus);
            Assert.Equal((6 + 4 + 1, 4 + 3), (gain, minus));

            // Level 1 pays the base 4, foreign (level 4) pays 10; support items pay nothing.
            gain = U(C("Weapon1", 3, 3), C("Air4", 1, 1), C("Food0", 1, 1)).UnitGain(out minus);
            Assert.Equal((4 + 10, 0), (gain, minus));

            // Level 1 short of its maximum: 4 / 2.
            gain = U(C("Spy1", 0, 3)).UnitGain(out minus);
            Assert.Equal((2, 2), (gain, minus));
        }

        [Fact]
        public void AttackStrengthWeighsTanksDoubleAndSpecialistsTriple()
        {
            Assert.Equal(2 * 2 + 3 + 0, U(C("Tankc2", 3, 3), C("Weapon3", 3, 3), C("Troop0", 3, 3), C("Ammo0", 1, 1)).GetAttackStrength());
            // Air, spy and ship items are held at one of three yet count three times their level,
            // so the amount held does not enter attack strength.
            Assert.Equal(3 * 2, U(C("Air2", 1, 3)).GetAttackStrength());
            Assert.Equal(3 * 3, U(C("Spy3", 1, 3)).GetAttackStrength());
            Assert.Equal(1 * 3, U(C("Ship1", 1, 3)).GetAttackStrength());
            Assert.Equal(0, U().GetAttackStrength());
        }

        [Fact]
        public void DefenseStrengthIsThreeTimesTheTargetedItemsLevelWithTanksPlusTwo()
        {
            var unit = U(C("Tankc3", 3, 3), C("Troop2", 1, 3), C("Trans0", 3, 3));
            // Expected per index: Tankc3 gives (3 + 2) * 3 = 15, Troop2 gives 2 * 3 = 6, and
            // Trans0, at level 0, gives 0.
            Assert.Equal(new[] { (3 + 2) * 3, 2 * 3, 0 }, Enumerable.Range(0, 3).Select(i => unit.GetDefenseStrength(unit.Commodities[i])));
        }

        [Fact]
        public void HitPointsCountOnlyMainItemsOfAKnownLevel()
        {
            int hp = U(C("Tankc2", 2, 4), C("Troop0", 3, 3), C("Weapon1", 1, 3), C("Fuel0", 1, 1)).GetCurrentHitPoints(out int max);
            // Tankc2 at 2/4 and Weapon1 at 1/3 give 3 of 7; Troop0 and Fuel0 add nothing.
            Assert.Equal((3, 7), (hp, max));
            Assert.Equal((0, 0), (U().GetCurrentHitPoints(out max), max));
        }

        [Fact]
        public void ExperienceRaisesTheLowestItemOneLevelUntilAllAreForeign()
        {
            var unit = U(C("Troop1", 3, 3), C("Tankc2", 3, 3), C("Weapon4", 3, 3), C("Trans0", 3, 3), C("Food0", 1, 1));
            var raised = new System.Collections.Generic.List<string>();
            // The cap of ten raises stops a loop whose item never reaches null from hanging the
            // test.
            for (CommodityItem ci; (ci = unit.Commodities.GetItemToExperience()) != null && raised.Count < 10; raised.Add(ci.NameValue))
                ci.NameValue = ci.GetNameByCategoryLevel(ci.GetLevel() + 1);

            // At equal levels the earlier item wins, so Troop is raised before Tankc; Trans0 and
            // Food0 are never picked.
            Assert.Equal(new[] { "Troop2", "Troop3", "Tankc3", "Troop4", "Tankc4" }, raised);
            Assert.Equal("3 Troop4, 3 Tankc4, 3 Weapon4, 3 Trans0, 1 Food0", unit.Commodities.ToDescString());
        }
    }
}
