using System.Linq;
using ProvisioningLib;
using Xunit;
using RT = ProvisioningLib.UnitRangeItem.UnitType;
using UT = ProvisioningLib.Unit.UnitType;

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// UnitRangeList.BuildRange fills Utility.UnitRange at start-up. SetupUnitByCommodity takes the
    /// range of a commodity's unit type (GetUnitType) and puts the commodity's name on its first item;
    /// CreateSpecificUnit takes a range by range type (GetType); SelectRangeItemFromList rolls by weight.
    /// (Those three read Utility.UnitRange / Utility.Work, so they are reached here through the list.)
    /// </summary>
    public class UnitRangeTests
    {
        [Fact]
        public void EveryUnitTypeHasARangeWhoseFirstItemIsOfThatType()
        {
            var range = new UnitRangeList();
            range.BuildRange();

            foreach (var ut in new[] { UT.RECON, UT.INF, UT.TANK, UT.ARTY, UT.SPY, UT.SHIP, UT.AIR })
            {
                var uri = range.GetUnitType(ut);
                Assert.NotNull(uri);
                var first = uri.CommoditiesValue[0];
                Assert.Equal(ut, Unit.GetUnitTypeFromCategory(first.Category));
                Assert.Equal(first.Category, CommodityItem.CatFromName(first.NameValue));
                Assert.True(uri.CommoditiesValue.TheListValue.All(c => c.AmountValue == c.MaxValue && c.MaxValue == 3));
            }
            var any = range.GetUnitType(UT.ANY);
            Assert.Equal((RT.NEW, 0), (any.TypeValue, any.CommoditiesValue.GetCount()));
        }

        [Fact]
        public void RangesAreFoundByRangeTypeAndWeighedBySixtyTwo()
        {
            var range = new UnitRangeList();
            range.BuildRange();

            Assert.Equal(new[] { RT.CAVALRY, RT.JEEPPISTOL, RT.JEEPMORTAR, RT.ARMCAR, RT.SPY, RT.SHIP, RT.AIR, RT.NEW },
                range.TheListValue.Select(r => r.TypeValue));
            Assert.Equal(62, range.TheListValue.Sum(r => r.ToNumberValue));
            Assert.All(range.TheListValue, r => Assert.Equal(0, r.FromNumberValue));

            var cavalry = range.GetType(RT.CAVALRY);
            Assert.Equal((UT.RECON, "3 Troop1, 3 Trans0"), (cavalry.UTypeValue, cavalry.CommoditiesValue.ToDescString()));
            Assert.Equal("3 Weapon1, 3 Troop0, 3 Trans0", range.GetType(RT.JEEPPISTOL).CommoditiesValue.ToDescString());
            Assert.Null(range.GetType(RT.JEEPINF));
        }
    }
}
