/*
 * Lists the conditions a column filter can apply. Every member except None carries a
 * DescriptionAttribute holding a LANG_ text key, so code that reads the Description gets a key
 * rather than display text.
 */
namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    using System.ComponentModel;

    public enum ColumnFilterConditionOperator
    {
        /// <summary>
        /// None has no Description, so looking up the attribute on it finds nothing. As the value
        /// 0, it is also what an operator field holds before anything sets it.
        /// </summary>
        None,
        [Description("LANG_SEARCH_EQUALS")]
        Equals,
        [Description("LANG_SEARCH_LESS_THAN")]
        LessThan,
        [Description("LANG_SEARCH_GREATER_THAN")]
        GreaterThan,
        [Description("LANG_CONTAINS")]
        Contains,
        [Description("LANG_NOT_CONTAINS")]
        NotContains,
        [Description("LANG_SEARCH_IS_NULL")]
        Empty,
        [Description("LANG_SEARCH_IS_NOT_NULL")]
        NotEmpty,
        [Description("LANG_SEARCH_ONEOF")]
        OneOf,
        [Description("LANG_TODAY")]
        Today,
        [Description("LANG_YESTERDAY")]
        Yesterday,
        [Description("LANG_LAST_WEEK")]
        LastWeek,
        [Description("LANG_LAST_30_DAYS")]
        LastThirtyDays,
        [Description("LANG_SINCE_LAST_LOGIN")]
        SinceLastLogin,
        [Description("LANG_FROM_TO_DATE")]
        DateRange,
        [Description("LANG_SEARCH_BEFORE")]
        Before,
        [Description("LANG_SEARCH_AFTER")]
        After
    }
}
