/*
 * Builds the attribute containers fresh in each test, marks choices through the id lookup, and
 * checks what stays open and which difficulty a set of choices fits. GetComplexByAttributeId hands
 * back both the container and the attribute inside it, and a choice here sets the chosen flag on
 * both.
 */
using System.Collections.Generic;
using ProvisioningLib;
using Xunit;
using static ProvisioningLib.GameAttributeComplexList;

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// Game attributes: BuildGameAttributes fills Work.Gacl, BattleGrid.GetAtkDiffBonus looks the
    /// chosen ones up by attribute id, IsInDifficultyRange checks a choice against the level.
    /// BuildRandomGame itself rolls Utility.rnd and cannot run here; the rules it rests on are tested.
    /// </summary>
    public class GameAttributeTests
    {
        /// <summary>
        /// Each advantage id beside the disadvantage id that shares its container, as the first
        /// test proves.
        /// </summary>
        static readonly (int adv, int dis)[] BattlePairs = {
            (START_SUPERIOR_TANK_ID, START_TANKDULLARD_ID), (START_SUPERIOR_TROOP_ID, START_TROOPDULLARD_ID),
            (START_SUPERIOR_TRANSPORT_ID, START_TRANSPORTDULLARD_ID), (START_SUPERIOR_ARTILLERY_ID, START_ARTILLERYDULLARD_ID) };

        /// <summary>
        /// Fails the test on an unknown id, then sets the chosen flag on the container and on the
        /// attribute alike.
        /// </summary>
        static void Choose(GameAttributeComplexList gacl, int id)
        {
            Assert.True(gacl.GetComplexByAttributeId(id, out var gaci, out var gai));
            gaci.IsChosenValue = gai.IsChosenValue = true;
        }

        [Fact]
        public void BuildGameAttributesHoldsEachBattleAttributeInItsOwnContainer()
        {
            var gacl = BuildGameAttributes();

            // Four containers, one per battle pair.
            Assert.Equal(4, gacl.GetCount());
            var containers = new HashSet<GameAttributeComplexItem>();
            foreach (var (adv, dis) in BattlePairs)
            {
                Assert.True(gacl.GetComplexByAttributeId(adv, out var advC, out var advA));
                Assert.True(gacl.GetComplexByAttributeId(dis, out var disC, out var disA));
                Assert.Same(advC, disC);
                // Add returns false on a repeat, so this fails if two pairs shared a container.
                Assert.True(containers.Add(advC));
                Assert.True(advC.HasAdvantageValue && advC.HasDisadvantageValue && !advC.IsChosenValue);
                Assert.Equal((true, false, false, false), (advA.IsAdvantageValue, advA.IsChosenValue, disA.IsAdvantageValue, disA.IsChosenValue));
            }
            Assert.Equal((0, 0), (gacl.GetChosenCount(HAS_ADVANTAGE), gacl.GetChosenCount(NO_ADVANTAGE)));
            // An id outside the built attributes makes the lookup return false.
            Assert.False(gacl.GetComplexByAttributeId(START_ADV_TANK_ID, out _, out _));
        }

        [Fact]
        public void AChosenContainerOffersNothingMoreSoFourContainersGiveFourPicks()
        {
            // BuildRandomGame asks at most 1 advantage + 3 disadvantages (EXPERT with the extra pair).
            var gacl = BuildGameAttributes();
            // Closes the tank and troop containers, one by an advantage and one by a disadvantage.
            Choose(gacl, START_SUPERIOR_TANK_ID);
            Choose(gacl, START_TROOPDULLARD_ID);

            var open = new List<GameAttributeItem>();
            foreach (GameAttributeComplexItem gaci in gacl)
                gaci.AddAttributesOfType(open, NO_ADVANTAGE);

            // Only the two untouched containers offer their disadvantages, in build order.
            Assert.Equal(new[] { START_TRANSPORTDULLARD_ID, START_ARTILLERYDULLARD_ID }, open.ConvertAll(a => a.IdValue));
            // Short names come in container order: a literal for the tank, the title constant for
            // the troop attribute.
            Assert.Equal(new List<string> { "Superior Tanks", START_TROOPDULLARD_TITLE }, gacl.GetActiveShortNames());
        }

        [Fact]
        public void DifficultyRangeComparesAdvantagesLessDisadvantagesWithTheLevel()
        {
            var gacl = BuildGameAttributes();
            Choose(gacl, START_SUPERIOR_TANK_ID);
            // One advantage, no disadvantage: 1 - 0 = 1 fits EASY, and err stays null on success.
            Assert.True(gacl.IsInDifficultyRange(GameLevel.EASY, out var err));
            Assert.Null(err);
            Assert.False(gacl.IsInDifficultyRange(GameLevel.MEDIUM, out err));
            Assert.StartsWith("A MEDIUM game has equal advantages and disadvantages.", err);
            Assert.Contains("You have selected 1 advantage and 0 disadvantages.", err);

            // Each added disadvantage lowers the balance by one: 0 fits MEDIUM, -1 HARD, -2
            // EXPERT.
            Choose(gacl, START_TROOPDULLARD_ID);
            Assert.True(gacl.IsInDifficultyRange(GameLevel.MEDIUM, out _));
            Choose(gacl, START_TRANSPORTDULLARD_ID);
            Assert.True(gacl.IsInDifficultyRange(GameLevel.HARD, out _));
            Choose(gacl, START_ARTILLERYDULLARD_ID);
            Assert.True(gacl.IsInDifficultyRange(GameLevel.EXPERT, out _));

            // At 1 advantage and 3 disadvantages the balance is -2, so HARD refuses and the
            // message counts the picks.
            Assert.False(gacl.IsInDifficultyRange(GameLevel.HARD, out err));
            Assert.StartsWith("A HARD game has 1 more disadvantage than advantages.", err);
            Assert.Contains("You have selected 1 advantage and 3 disadvantages.", err);
            // EXPERT's summary states the -2 balance reached above.
            Assert.Equal("2 more disadvantages than advantages", DifficultyLevelSummary(GameLevel.EXPERT));
        }
    }
}
