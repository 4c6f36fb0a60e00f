using System;
using System.Collections.Generic;
using System.Linq;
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
            // The domain's and the grid's operators carry the same names (None to After): each
            // maps to the grid's operator of its name.
            Map = Enum.GetValues(typeof(FilterConditionOperator)).Cast<FilterConditionOperator>().ToDictionary(
                o => o, o => (ColumnFilterConditionOperator)Enum.Parse(typeof(ColumnFilterConditionOperator), o.ToString()));
        }

        /// <summary>
        /// Set once in the static constructor and exposed read-only.
        /// </summary>
        public static IReadOnlyDictionary<FilterConditionOperator, ColumnFilterConditionOperator> Map { get; }
    }
}
