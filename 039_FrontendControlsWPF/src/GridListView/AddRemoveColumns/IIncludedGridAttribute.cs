/*
 * An included picker attribute whose width and data format are both settable, and which can
 * announce changes through INotifyPropertyChanged.
 */
namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns {
    using System.ComponentModel;

    using Controls.WPF.AttributePicker;

    public interface IIncludedGridAttribute : IIncludedAttribute, INotifyPropertyChanged {
        int Width { get; set; }
        ListViewColumnDataFormat DataFormat { get; set; }
    }
}
