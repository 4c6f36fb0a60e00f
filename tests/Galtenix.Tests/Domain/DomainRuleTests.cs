using System.Globalization;
using System.Threading;
using Domain;
using Domain.Services.Filter.Serialization;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Job L4 (domain rules that need no database): saved filters and export sources name their
    // target type, report values are written to the XSL documents.
    public class DomainRuleTests
    {
        [Fact]
        public void TargetTypeConverter_keeps_only_the_short_type_name()
        {
            Assert.Equal("Room", TargetTypeConverter.Convert("Domain.Room, Domain, Version=1.0.0.0"));
            Assert.Equal("Room", TargetTypeConverter.Convert("Room"));
        }

        [Fact]
        public void UnitValue_is_written_to_XSL_with_a_point_whatever_the_user_culture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nb-NO");
            try
            {
                Assert.Equal("12.5m2", new UnitValue(12.5, new UnitType("Square metre", "m2")).ToXslString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Equipment_list_status_columns_are_named_by_list_id()
        {
            Assert.Equal("equipment_status_short_3", EquipmentListStatusShortHelper.FormatStringId(3));
        }
    }
}
