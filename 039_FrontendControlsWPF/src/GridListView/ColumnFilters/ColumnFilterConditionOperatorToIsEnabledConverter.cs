/*
 * Tells a WPF binding, as a bool, whether a condition operator needs a filter value. The converter
 * casts the bound value to ColumnFilterConditionOperator and asks ConditionOperatorMap, a static
 * table built once with nine operators and their NeedsFilterValue flags. The string and numeric
 * filter view models use the same table to decide when to empty the search text and when to apply
 * at once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class ColumnFilterConditionOperatorToIsEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing fails if the value is null or not this enum. The binding can only run one
            // way, since ConvertBack throws.
            return ConditionOperatorMap.NeedsFilterValue((ColumnFilterConditionOperator) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    internal static class ConditionOperatorMap
    {
        static ConditionOperatorMap()
        {
            Configurations = new System.Collections.Generic.List<ColumnFilterConditionOperatorConfiguration>
            {
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.Contains, true),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.Empty, false),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.Equals, true),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.GreaterThan, true),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.LessThan, true),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.None, false),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.NotContains, true),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.NotEmpty, false),
                new ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator.OneOf, true)
            };
        }

        internal static System.Collections.Generic.List<ColumnFilterConditionOperatorConfiguration> Configurations { get; }

        /// <summary>
        /// Single throws if the operator has no entry, so operators such as Today or DateRange
        /// cannot be looked up here. For example, Empty gives false and Contains gives true.
        /// </summary>
        internal static bool NeedsFilterValue(ColumnFilterConditionOperator @operator)
        {
            return Configurations.Single(configuration => configuration.Operator == @operator).NeedsFilterValue;
        }
    }
}
