using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// A class that encapsulates information so that a grid can be told how to draw a specific column
    /// </summary>
    public static class ColumnDefaultValues
    {
        /// <summary>
        /// The default width for new columns
        /// <see cref="GridListColumnDefinition"/>
        /// </summary>
        public static int DefaultWidth => 100;

        /// <summary>
        /// Default data format for new columns
        /// <see cref="GridListColumnDefinition"/>
        /// </summary>
        public static ListViewColumnDataFormat DataFormat => ListViewColumnDataFormat.Text;

        /// <summary>
        /// The default inclusion option for new columns
        /// <see cref="GridListColumnDefinition"/>
        /// </summary>
        public static ListViewColumnIncludeOption IncludeOption => ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;

        /// <summary>
        /// The <see cref="InclusionState"/> for a <see cref="IColumnDefinition"/> that will align with <see cref="IncludeOption"/>
        /// </summary>
        public static InclusionState InclusionState => ColumnIncludeOptionMap.Instance.Mapping[IncludeOption];
    }
}
