using Frontend.Controls.WPF.AttributePicker;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    /// <summary>
    /// A grid column offered by the picker: its data format and width.
    /// </summary>
    public interface IGridCustomAttribute : IAttribute
    {
        ListViewColumnDataFormat DataFormat { get; }
        int Width { get; set; }
    }

    /// <summary>
    /// A descriptor-backed attribute offered as a grid column, with its data format and width.
    /// </summary>
    public interface IGridDescriptorAttribute : IDescriptorAttribute
    {
        ListViewColumnDataFormat DataFormat { get; }
        int Width { get; set; }
    }
}
