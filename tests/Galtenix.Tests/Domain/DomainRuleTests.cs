using System;
using System.Globalization;
using System.Threading;
using Domain;
using Domain.Services.FilterConditions;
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

        // The list filter pane: one active condition per attribute id, ids compared without case.
        [Fact]
        public void FilterConditionManager_keeps_one_condition_per_attribute_id()
        {
            var manager = new FilterConditionManager();
            var first = new NumberCondition("room_no");
            var second = new NumberCondition("ROOM_NO");

            manager.AddFilter(first, 1);
            manager.AddFilter(second, 2);
            Assert.Same(second, Assert.Single(manager.ActiveFilters.Values));
            Assert.Equal(2, second.Value);

            // A value the condition rejects leaves the active set as it was.
            Assert.Throws<InvalidCastException>(() => manager.AddFilter(new NumberCondition("area"), "large"));
            Assert.False(manager.ActiveFilters.ContainsKey("area"));

            manager.ClearFilter(first);
            Assert.Empty(manager.ActiveFilters);
        }

        private sealed class NumberCondition : FilterCondition
        {
            public NumberCondition(string stringId) : base(stringId, stringId, typeof(int))
            {
            }

            public int Value { get; private set; }

            public override FilterConditionOperator Operator => FilterConditionOperator.Equals;

            public override void SetValue(object value)
            {
                Value = (int)value;
            }
        }
    }
}
