/*
 * Contract for showing the attribute picker over a data provider and getting back its dialog
 * result set.
 */
namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns {
    using Controls.WPF.AttributePicker;

    public interface IAttributePickerService {
        AddRemoveColumnsDialogResultSet ShowDialog(IAttributeDataProvider dataProvider);
    }
}
