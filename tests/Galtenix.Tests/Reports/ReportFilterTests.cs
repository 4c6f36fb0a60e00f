using Desktop.Reports.Commands;
using Xunit;

namespace Galtenix.Tests.Reports
{
    public class ReportFilterTests
    {
        // A report button's saved text "1.01 ,1.02" selects the rooms 1.01 and 1.02; the space
        // before the comma belongs to neither.
        [Fact]
        public void A_space_before_a_comma_is_not_part_of_the_next_value()
        {
            Assert.Equal("'1.01','1.02'", CommandUtils.CreateDbFilterValue("1.01 ,1.02"));
        }
    }
}
