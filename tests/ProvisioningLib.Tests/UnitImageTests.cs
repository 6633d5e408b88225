using ProvisioningLib;
using Xunit;

namespace ProvisioningLib.Tests
{
    /// <summary>
    /// The map picture of a unit (Square.GetImageRelPath): each type on the map has its own image,
    /// a unit away from it (STRATEGIC) shows wood, and a type with no picture has none.
    /// </summary>
    public class UnitImageTests
    {
        static string Path(Unit.Area aArea, Unit.UnitType aType) => Square.GetImageRelPath(aArea, aType, 300, out double _);

        [Fact]
        public void EachTypeOnTheMapHasItsOwnImage()
        {
            Assert.Equal(
                new[] { "Images/tank1_300.png", "Images/inf1_300.png", "Images/arty1_300.png", "Images/spy1_300.png" },
                new[] { Path(Unit.Area.LOCAL, Unit.UnitType.TANK), Path(Unit.Area.LOCAL, Unit.UnitType.INF),
                        Path(Unit.Area.LOCAL, Unit.UnitType.ARTY), Path(Unit.Area.LOCAL, Unit.UnitType.SPY) });
            Assert.Equal("Images/wood1_300.png", Path(Unit.Area.STRATEGIC, Unit.UnitType.INF));
            Assert.Null(Path(Unit.Area.LOCAL, Unit.UnitType.AIR));
        }
    }
}
