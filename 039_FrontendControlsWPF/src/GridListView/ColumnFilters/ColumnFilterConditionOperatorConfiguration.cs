/*
 * Immutable pair linking a condition operator to whether the user must enter a filter value for
 * it; ConditionOperatorMap holds one per listed operator.
 */
using Infrastructure.Helpers;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class ColumnFilterConditionOperatorConfiguration
    {
        public ColumnFilterConditionOperatorConfiguration(ColumnFilterConditionOperator @operator, bool needsFilterValue)
        {
            Operator = @operator;
            NeedsFilterValue = needsFilterValue;
        }

        public ColumnFilterConditionOperator Operator { get; }

        public bool NeedsFilterValue { get; }
    }
}
