/*
 * Runs each library type's own static Tester routine as an xUnit fact, passing when it returns
 * true. Before any test runs, a module initializer sets up NLog, so the logging calls inside those
 * routines execute but produce no output. The assembly-level CollectionBehavior attribute disables
 * test parallelization, so the facts run one at a time.
 */
using NLog;
using ProvisioningLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// Each of the library's own Tester routines: build, write, read back and compare. They share
    /// file names, so the assembly runs its tests one after another.
    /// </summary>
    public class TesterTests
    {
        /// <summary>
        /// NLog with no configuration skips every Logit body; Info and up go nowhere, but run.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void LogAtInfo()
        {
            // The module initializer runs once, before any code in the test assembly uses the
            // module. Info and higher messages match the rule and go to the Nil target, where they
            // are dropped. Lower levels match no rule, so they are skipped.
            NLog.LogManager.Setup().LoadConfiguration(c => c.ForLogger().FilterMinLevel(NLog.LogLevel.Info).WriteToNil());
        }

        /// <summary>
        /// Tester reports only true or false. When a fact fails, xUnit shows only which type's
        /// routine returned false, not which step inside it failed.
        /// </summary>
        [Fact] public void AtlantisLocSettingItemTester() => Assert.True(AtlantisLocSettingItem.Tester());
        [Fact] public void AtlantisLocSettingListTester() => Assert.True(AtlantisLocSettingList.Tester());
        [Fact] public void AtlantisScenarioItemTester() => Assert.True(AtlantisScenarioItem.Tester());
        [Fact] public void AtlantisScenarioListTester() => Assert.True(AtlantisScenarioList.Tester());
        [Fact] public void CommodityItemTester() => Assert.True(CommodityItem.Tester());
        [Fact] public void CommodityListTester() => Assert.True(CommodityList.Tester());
        [Fact] public void EventItemTester() => Assert.True(EventItem.Tester());
        [Fact] public void EventListTester() => Assert.True(EventList.Tester());
        [Fact] public void GameAttributeComplexItemTester() => Assert.True(GameAttributeComplexItem.Tester());
        [Fact] public void GameAttributeComplexListTester() => Assert.True(GameAttributeComplexList.Tester());
        [Fact] public void GameAttributeItemTester() => Assert.True(GameAttributeItem.Tester());
        [Fact] public void GameAttributeListTester() => Assert.True(GameAttributeList.Tester());
        [Fact] public void IndCostItemTester() => Assert.True(IndCostItem.Tester());
        [Fact] public void IndCostListTester() => Assert.True(IndCostList.Tester());
        [Fact] public void PermItemTester() => Assert.True(PermItem.Tester());
        [Fact] public void TechItemTester() => Assert.True(TechItem.Tester());
        [Fact] public void TechListTester() => Assert.True(TechList.Tester());
        [Fact] public void UnitRangeItemTester() => Assert.True(UnitRangeItem.Tester());
        [Fact] public void UnitRangeListTester() => Assert.True(UnitRangeList.Tester());
        [Fact] public void VictoryProgressItemTester() => Assert.True(VictoryProgressItem.Tester());
        [Fact] public void VictoryProgressListTester() => Assert.True(VictoryProgressList.Tester());
    }
}
