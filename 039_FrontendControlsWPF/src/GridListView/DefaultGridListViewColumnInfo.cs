/*
 * Holds the default layout of one column for the grid list view and the attribute picker: its id,
 * position, width, optional template and inclusion state. Id, width and state are fixed at
 * construction, while position and template stay settable.
 */
using System.Diagnostics;
using System.Windows;

using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// The debugger shows the id, position and width instead of the type name.
    /// </summary>
    [DebuggerDisplay("DefaultGridListViewColumnInfo: {StringId} : @ CurrentPosition: {Position}, Width={Width}")]
    public class DefaultGridListViewColumnInfo : IDefaultGridListViewColumnInfo, IAttributeDefault
    {
        public DefaultGridListViewColumnInfo(string stringId, int position, int width, DataTemplate customTemplate,
            InclusionState state)
        {
            StringId = stringId;
            Position = position;
            Width = width;
            CustomTemplate = customTemplate;
            State = state;
        }

        /// <summary>
        /// A column with the default inclusion state.
        /// </summary>
        public DefaultGridListViewColumnInfo(string stringId, int position, int width, DataTemplate customTemplate = null)
            : this(stringId, position, width, customTemplate, ColumnDefaultValues.InclusionState)
        {
        }

        public string StringId { get; }
        public int Width { get; }
        public DataTemplate CustomTemplate { get; set; }
        public int Position { get; set; }
        public InclusionState State { get; }
    }
}
