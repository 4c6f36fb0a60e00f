using System.Collections.Generic;
using Domain.Services.FilterConditions;
using Frontend.Controls.WPF.GridListView.ColumnFilters;

namespace Desktop.Common.FilterConditions
{
    /// <summary>
    /// Translates the domain filter operators to the grid's operators, one to one by name.
    /// </summary>
    internal static class OperatorMap
    {
        static OperatorMap()
        {
            // Only operators listed here can reach the grid; a lookup of any other operator throws
            // KeyNotFoundException, including in ColumnFilterViewModelFactory.GetOperators.
            Map = new Dictionary<FilterConditionOperator, ColumnFilterConditionOperator>
            {
                { FilterConditionOperator.Equal, ColumnFilterConditionOperator.Equal },
                { FilterConditionOperator.GreaterOrEqualThan, ColumnFilterConditionOperator.GreaterOrEqualThan },
                { FilterConditionOperator.LessThan, ColumnFilterConditionOperator.LessThan },
                { FilterConditionOperator.GreaterThan, ColumnFilterConditionOperator.GreaterThan },
                { FilterConditionOperator.LessOrEqualThan, ColumnFilterConditionOperator.LessOrEqualThan },
                { FilterConditionOperator.NotEquals, ColumnFilterConditionOperator.NotEquals },
                { FilterConditionOperator.Contains, ColumnFilterConditionOperator.Contains },
                { FilterConditionOperator.DoesNotContain, ColumnFilterConditionOperator.DoesNotContain },
                { FilterConditionOperator.ContainsWords, ColumnFilterConditionOperator.ContainsWords },
                { FilterConditionOperator.DoesNotContainWords, ColumnFilterConditionOperator.DoesNotContainWords },
                { FilterConditionOperator.StartsWith, ColumnFilterConditionOperator.StartsWith },
                { FilterConditionOperator.DoesNotStartWith, ColumnFilterConditionOperator.DoesNotStartWith },
                { FilterConditionOperator.EndsWith, ColumnFilterConditionOperator.EndsWith },
                { FilterConditionOperator.DoesNotEndWith, ColumnFilterConditionOperator.DoesNotEndWith },
                { FilterConditionOperator.After, ColumnFilterConditionOperator.After },
                { FilterConditionOperator.Before, ColumnFilterConditionOperator.Before },
                { FilterConditionOperator.OnOrAfter, ColumnFilterConditionOperator.OnOrAfter }
            };
        }

        /// <summary>
        /// Set once in the static constructor and exposed read-only.
        /// </summary>
        public static IReadOnlyDictionary<FilterConditionOperator, ColumnFilterConditionOperator> Map { get; }
    }
}
