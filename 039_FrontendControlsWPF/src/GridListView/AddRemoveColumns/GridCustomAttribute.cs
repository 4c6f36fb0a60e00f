/*
 * A custom attribute describing a grid column. The base keeps the inclusion state, default
 * position, id, label, group, help text and read-only override, and this type adds the column's
 * data format and width. DataFormat is fixed after construction, while Width can still be
 * reassigned.
 */
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.Builders;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    [System.Diagnostics.DebuggerDisplay( "ID: {StringId}" )]
    public class GridCustomAttribute : Attribute, IGridCustomAttribute
    {
        public GridCustomAttribute( InclusionState includedState, int defaultPosition, string stringId, string label, string groupName, string helpText, ListViewColumnDataFormat dataFormat, int width, IsReadOnlyOverride isReadOnly )
            : base( includedState, defaultPosition, stringId, label, groupName, helpText, isReadOnly )
        {
            this.DataFormat = dataFormat;
            this.Width = width;
        }

        public ListViewColumnDataFormat DataFormat { get; private set; }

        public int Width { get; set; }
    }
}
