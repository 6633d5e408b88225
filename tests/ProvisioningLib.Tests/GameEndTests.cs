/*
 * Checks the end-of-year rules that need no running game: which end conditions each scenario name
 * gets, that a WAR_LOST check alone leaves a fresh board running, how a year's result is written
 * into the victory progress list, and which result strings count as the war being over. Each test
 * builds its own WorkingValues, board or list.
 */
using System.Collections.Generic;
using ProvisioningLib;
using Xunit;
using static ProvisioningLib.Utility.GameEndType;

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// The end of a year: EndTurnActions / RestoreMainScreen ask Board.IsGameEnding with the scenario's
    /// GetGameEndTypes; GameEnd records the result with UpdateYearStatus; Load Game refuses to go on
    /// when the last recorded result IsWarOver. CAMPAIGN_WON, CAMPAIGN_INCONCLUSIVE and SEASON_OVER
    /// read Utility.BattleResult / Utility.Work, so only the conditions that reach neither run here.
    /// </summary>
    public class GameEndTests
    {
        [Fact]
        public void EveryScenarioTheProgramSetsCanEndAndWarLostIsTriedFirst()
        {
            var wv = new WorkingValues();
            // All eleven names get the same four conditions in the same order.
            foreach (var name in new[] { "Advance", "camp1938", "camp1941", "Urban", "Desert", "Siege", "Blitz", "Grim", "Navy", "Air", "Spy" })
            {
                wv.mScenarioName = name;
                Assert.Equal(new List<Utility.GameEndType> { WAR_LOST, CAMPAIGN_WON, CAMPAIGN_INCONCLUSIVE, SEASON_OVER }, wv.GetGameEndTypes());
            }
            wv.mScenarioName = "advance";   // names match case-sensitively: an unknown scenario never ends
            Assert.Empty(wv.GetGameEndTypes());
        }

        [Fact]
        public void WarLostIsNeverMetSoTheBoardDoesNotEnd()
        {
            var board = new GameBoard();
            // A 3 by 3 board whose unit factory answers infantry for every call.
            board.CreateBoard(3, 3, null, (cl, any, side) => Unit.UnitType.INF);

            // With WAR_LOST alone the answer is false, the end type NONE and the reason null.
            Assert.False(board.IsGameEnding(new List<Utility.GameEndType> { WAR_LOST }, out var endType, out var reason));
            Assert.Equal(NONE, endType);
            Assert.Null(reason);

            // An empty scenario name gives an empty condition list, and an empty list ends
            // nothing.
            Assert.False(board.IsGameEnding(new WorkingValues { mScenarioName = "" }.GetGameEndTypes(), out endType, out reason));
            Assert.Equal(NONE, endType);
        }

        [Fact]
        public void GameEndRecordsTheYearsResultInPlaceAndLoadGameSeesTheWarOver()
        {
            var vp = new VictoryProgressList();
            vp.AddItem(new VictoryProgressItem(1939, "Blitz", VictoryProgressItem.RESULT_VICTORY, 0));
            vp.AddItem(new VictoryProgressItem(1940, "Advance", VictoryProgressItem.RESULT_INPROGRESS, 0));
            vp.AddItem(new VictoryProgressItem(1941, "Grim", VictoryProgressItem.RESULT_INPROGRESS, 0));

            // 1941 already has an entry, so its result is replaced in place.
            vp.UpdateYearStatus(1941, VictoryProgressItem.RESULT_WARWIN);

            // No entry is added and the other years keep their results.
            Assert.Equal(3, vp.GetCount());
            Assert.Equal(VictoryProgressItem.RESULT_INPROGRESS, vp[1].ResultValue);
            var last = vp[vp.GetCount() - 1];
            // The campaign name is kept; only the result changes.
            Assert.Equal((1941, "Grim", VictoryProgressItem.RESULT_WARWIN), (last.YearValue, last.CampaignValue, last.ResultValue));
            Assert.True(last.IsWarOver());
        }

        [Fact]
        public void AYearWithNoEntryIsAppendedAsUnknownCampaign()
        {
            var vp = new VictoryProgressList();
            vp.AddItem(new VictoryProgressItem(1936, "Advance", VictoryProgressItem.RESULT_TRAINING, 0));

            // 1937 has no entry, so UpdateYearStatus appends one.
            vp.UpdateYearStatus(1937, VictoryProgressItem.RESULT_INCONCLUSIVE);

            Assert.Equal(VictoryProgressItem.RESULT_TRAINING, vp[0].ResultValue);
            var added = vp[1];
            // The appended entry carries the campaign ??? and 0 in its last field.
            Assert.Equal((1937, "???", VictoryProgressItem.RESULT_INCONCLUSIVE, 0), (added.YearValue, added.CampaignValue, added.ResultValue, added.TbdValue));
            // An inconclusive year does not end the war.
            Assert.False(added.IsWarOver());
        }

        [Fact]
        public void OnlyTheFiveFinalResultsEndTheWar()
        {
            var over = new List<string>();
            // Ten result constants and two literals; the trailing space in DEFEAT shows the match
            // is exact, with no trimming.
            foreach (var r in new[] { VictoryProgressItem.RESULT_ARMISTICE, VictoryProgressItem.RESULT_HARSH_ARMISTICE, VictoryProgressItem.RESULT_INPROGRESS,
                VictoryProgressItem.RESULT_VICTORY, VictoryProgressItem.RESULT_TRAINING, VictoryProgressItem.RESULT_ADVANTAGE, VictoryProgressItem.RESULT_WARWIN,
                VictoryProgressItem.RESULT_INCONCLUSIVE, VictoryProgressItem.RESULT_DEFEAT, VictoryProgressItem.RESULT_WRECKAGE, "Victory", "DEFEAT " })
                if (new VictoryProgressItem(1940, "Advance", r, 0).IsWarOver())
                    over.Add(r);

            // The five final results, in input order: both armistices, the won war, defeat and
            // wreckage.
            Assert.Equal(new List<string> { "Favorable Armistice", "Harsh Armistice", "Won the War", "DEFEAT", "Wreckage" }, over);
        }
    }
}
