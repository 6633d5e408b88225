/*
 * Builds one mid-year game that fills each part of WorkingValues asserted below, writes it to a
 * temporary file, reads it into a fresh WorkingValues and compares part by part. A second test
 * points ReadFile at a missing, an empty and a cut-short file and checks that each call returns
 * false and leaves the game it was called on unchanged. Each test deletes its temporary file in a
 * finally block, so the file goes even when an assert fails.
 */
using System.Collections.Generic;
using System.IO;
using ProvisioningLib;
using Xunit;
using Point = System.Drawing.Point;

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// Save Game writes Utility.Work with WriteFile and Load Game reads it back with ReadFile
    /// (MainWindow SaveGameAction / LoadGameAction). Whatever Load Game goes on to use must come back.
    /// </summary>
    public class SaveGameTests
    {
        /// <summary>
        /// Wraps the items in a CommodityList, with 0 as the second constructor argument in every
        /// use here.
        /// </summary>
        static CommodityList Items(params CommodityItem[] items) => new CommodityList(new List<CommodityItem>(items), 0);

        /// <summary>A game in mid-year as the program leaves it after a few turns.</summary>
        static WorkingValues MidYearGame()
        {
            // Every field gets a distinct value, so a value read into the wrong member fails an
            // assert below.
            var wv = new WorkingValues { mScenarioName = "camp1938", mYear = 1938, mSeason = 2, mMonth = 90, mTurn = 41,
                mGameOver = false, mEvacuated = 7, mNumChoices = 2, mFriendlyProgress = 12, mAllyProgress = 5,
                mProgressGoal = 66, mMainSpecialist = Unit.UnitType.AIR };
            // A 3 by 4 board whose factory answers artillery for every call.
            wv.Board.CreateBoard(3, 4, null, (cl, any, side) => Unit.UnitType.ARTY);
            // Replaces one unit with a tank whose screen point, row and column, area and owner
            // differ from the factory's, carrying items at 2 of 3 and 1 of 1.
            wv.Board.Squares[1][2].mUnit = new Unit(new Point(10, 20), new Point(1, 2), Unit.UnitType.TANK, Unit.Area.STRATEGIC,
                Items(new CommodityItem("Tankc2", 2, 3, 0, 0, "Tank"), new CommodityItem("Food0", 1, 1, 0, 0, "Support")), Utility.Side.BLACK);
            // Two players; the second is BLACK, as the read-back checks.
            wv.Players = PlayerList.CreatePlayers();
            // The first player's commodities are what GetHqList reads back after loading.
            wv.Players[0].CommoditiesValue.AddItem(new CommodityItem("Troop1", 4, 6, 1, 2, "Troop"));
            wv.SupplyCl.AddItem(new CommodityItem("Ammo0", 3, 3, 0, 0, "Support"));
            wv.CurrentTechL.AddItem(new TechItem("Tankc2", "Tank", TechItem.AVAIL_PROD));
            // An event with all ten fields set, each compared after loading.
            wv.Events.AddItem(new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, true, 1938, 1, "Arty2", "Arty1", 2, "Field guns", "parent"));
            wv.VictoryProgressL.AddItem(new VictoryProgressItem(1937, "Blitz", VictoryProgressItem.RESULT_VICTORY, 0));
            wv.VictoryProgressL.AddItem(new VictoryProgressItem(1938, "Advance", VictoryProgressItem.RESULT_INPROGRESS, 0));
            // Chooses Superior Artillery by setting both the container and attribute flags.
            wv.Gacl = GameAttributeComplexList.BuildGameAttributes();
            wv.Gacl.GetComplexByAttributeId(GameAttributeComplexList.START_SUPERIOR_ARTILLERY_ID, out var gaci, out var gai);
            gaci.IsChosenValue = gai.IsChosenValue = true;
            // A dead, suppressed unit of weight 9, state that must survive the round trip with its
            // items.
            var hurt = new Unit(new Point(0, 0), new Point(2, 1), Unit.UnitType.INF, Unit.Area.LOCAL,
                Items(new CommodityItem("Weapon2", 1, 3, 0, 0, "Weapon")), Utility.Side.WHITE) { IsAlive = false, IsSuppressed = true, Weight = 9 };
            wv.mFriendlies.Add(hurt);
            // Copies made with the Unit(Unit) constructor, each changing only type or owner, fill
            // the four battle-grid lists.
            wv.mSpecFriendlies.Add(new Unit(hurt) { UType = Unit.UnitType.SPY });
            wv.mEnemies.Add(new Unit(hurt) { Owner = Utility.Side.BLACK });
            wv.mSpecEnemies.Add(new Unit(hurt) { UType = Unit.UnitType.SHIP, Owner = Utility.Side.BLACK });
            return wv;
        }

        [Fact]
        public void SaveThenLoadRestoresTheWholeGame()
        {
            // GetTempFileName creates an empty file, so WriteFile writes over an existing file.
            var path = Path.GetTempFileName();
            try
            {
                var saved = MidYearGame();
                Assert.True(saved.WriteFile(path));
                var wv = new WorkingValues();
                // Reading into a new WorkingValues means every value asserted below came through
                // the file.
                Assert.True(wv.ReadFile(path, false));

                Assert.Equal(("camp1938", 1938, 2, 90, 41, false, 7), (wv.mScenarioName, wv.mYear, wv.mSeason, wv.mMonth, wv.mTurn, wv.mGameOver, wv.mEvacuated));
                Assert.Equal((2, 12, 5, 66, Unit.UnitType.AIR), (wv.mNumChoices, wv.mFriendlyProgress, wv.mAllyProgress, wv.mProgressGoal, wv.mMainSpecialist));

                // Board: Load Game rebuilds it from Squares.Count and Squares[0].Count.
                Assert.Equal(3, wv.Board.Squares.Count);
                Assert.Equal(4, wv.Board.Squares[0].Count);
                // Four units come back, the factory's artillery with the tank third, in
                // GetAllUnits order.
                Assert.Equal(new[] { Unit.UnitType.ARTY, Unit.UnitType.ARTY, Unit.UnitType.TANK, Unit.UnitType.ARTY },
                    wv.Board.GetAllUnits().ConvertAll(u => u.UType));
                var sq = wv.Board.GetSquare(1, 2);
                // The square reports its own row and column, 1 and 2.
                Assert.Equal((1, 2), (sq.Row, sq.Col));
                var tank = sq.mUnit;
                Assert.Equal((new Point(10, 20), new Point(1, 2), Unit.Area.STRATEGIC, Utility.Side.BLACK),
                    (tank.mScreenLoc, tank.mBgRowCol, tank.MapArea, tank.Owner));
                // ToDescString lists each item as its first amount and name, so Tankc2 at 2 of 3
                // prints as 2 Tankc2.
                Assert.Equal("2 Tankc2, 1 Food0", tank.Commodities.ToDescString());
                // DesiredCommodities comes back holding the Tankc2 item; its string shows
                // category, name, both amounts, cost and production.
                Assert.Equal("Cat=Tank: Tankc2=2/3 (Cost=0, Prod 0)", tank.DesiredCommodities[0].ToString());
                // A factory unit keeps the screen location the board gave it.
                Assert.Equal(new Point(300, 300), wv.Board.GetSquare(1, 0).mUnit.mScreenLoc);

                // Players, HQ and supplies.
                Assert.Equal(2, wv.Players.GetCount());
                Assert.Equal(Utility.Side.BLACK, wv.Players[1].SideValue);
                // The item was built with 1 and 2 as its third and fourth numbers, which print as
                // Prod 1 and Cost=2.
                Assert.Equal("Cat=Troop: Troop1=4/6 (Cost=2, Prod 1)", wv.GetHqList()[0].ToString());
                Assert.Equal("3 Ammo0", wv.SupplyCl.ToDescString());

                // Techs and events.
                Assert.Equal(("Tank", TechItem.AVAIL_PROD), (wv.CurrentTechL.GetName("Tankc2").TypeValue, wv.CurrentTechL.GetName("Tankc2").CostValue));
                var ev = wv.Events[0];
                // Each of the ten event fields is compared with the value it was built with.
                Assert.Equal((EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, true, 1938, 1, "Arty2", "Arty1", 2, "Field guns", "parent"),
                    (ev.ETypeValue, ev.ESideValue, ev.CompletedValue, ev.YearValue, ev.SeasonValue, ev.StringArg1Value, ev.StringArg2Value, ev.IntArg2Value, ev.TextValue, ev.ParentEventValue));

                // Victory progress and the chosen attributes.
                Assert.Equal(2, wv.VictoryProgressL.GetCount());
                // GetYear finds an entry by its year.
                Assert.Equal(VictoryProgressItem.RESULT_VICTORY, wv.VictoryProgressL.GetYear(1937).ResultValue);
                Assert.Equal("Advance", wv.VictoryProgressL[1].CampaignValue);
                // Only the one chosen attribute comes back active.
                Assert.Equal(new List<string> { "Superior Artillery" }, wv.Gacl.GetActiveShortNames());

                // The battle grid's unit lists, with their state.
                foreach (var (list, type, owner) in new[] { (wv.mFriendlies, Unit.UnitType.INF, Utility.Side.WHITE), (wv.mSpecFriendlies, Unit.UnitType.SPY, Utility.Side.WHITE),
                                                            (wv.mEnemies, Unit.UnitType.INF, Utility.Side.BLACK), (wv.mSpecEnemies, Unit.UnitType.SHIP, Utility.Side.BLACK) })
                {
                    var u = Assert.Single(list);
                    // Each copy kept the dead, suppressed, weight 9 state and the row and column
                    // of the unit it was made from.
                    Assert.Equal((type, owner, false, true, 9, new Point(2, 1)), (u.UType, u.Owner, u.IsAlive, u.IsSuppressed, u.Weight, u.mBgRowCol));
                    Assert.Equal("1 Weapon2", u.Commodities.ToDescString());
                }
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void FailedLoadReportsFalseAndKeepsTheCurrentGame()
        {
            var path = Path.GetTempFileName();
            try
            {
                var wv = MidYearGame();
                // A file that does not exist returns false.
                Assert.False(wv.ReadFile(path + ".missing", false));
                File.WriteAllText(path, "");            // empty: FromXML gives null and Set must not run
                Assert.False(wv.ReadFile(path, false));
                File.WriteAllText(path, "<WorkingValues><mYear>19");  // cut short
                Assert.False(wv.ReadFile(path, false));
                // After three failed loads the year, turn and progress list still hold the values
                // MidYearGame set.
                Assert.Equal((1938, 41, 2), (wv.mYear, wv.mTurn, wv.VictoryProgressL.GetCount()));
                // The tank is still on square 1,2, so the board was not replaced either.
                Assert.Equal(Unit.UnitType.TANK, wv.Board.GetSquare(1, 2).mUnit.UType);
            }
            finally { File.Delete(path); }
        }
    }
}
