using Infrastructure.Units;
using Xunit;

namespace Galtenix.Tests.Infrastructure
{
    // The article mapper sums only the fields whose unit is of a summable kind; the kind is the
    // unit's block of ids in the data_type table.
    public class UnitKindTests
    {
        [Theory]
        [InlineData(UnitKind.Length, 4, true)]
        [InlineData(UnitKind.Length, 10, false)]
        [InlineData(UnitKind.Area, 11, true)]
        [InlineData(UnitKind.Volume, 22, true)]
        [InlineData(UnitKind.Time, 42, true)]
        [InlineData(UnitKind.Weight, 82, true)]
        [InlineData(UnitKind.Weight, 90, false)]
        [InlineData(UnitKind.Number, 71, true)]
        [InlineData(UnitKind.Number, 72, false)]
        [InlineData(UnitKind.Length, 0, false)]
        public void A_unit_is_of_the_kind_whose_id_block_holds_it(UnitKind kind, int unitId, bool expected)
        {
            Assert.Equal(expected, UnitTypeManager.IsOfKind(kind, (UnitTypes)unitId));
        }
    }
}
