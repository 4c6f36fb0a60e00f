/*
 * Extends a picker attribute with a label, a read-only data format, and a width that callers may
 * change.
 */
namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns {
    using Controls.WPF.AttributePicker;

    public interface IGridAttribute : IAttribute, ILabeledItem {
        #region PROPERTIES

        ListViewColumnDataFormat DataFormat { get; }
        int Width { get; set; }

        #endregion
    }
}
