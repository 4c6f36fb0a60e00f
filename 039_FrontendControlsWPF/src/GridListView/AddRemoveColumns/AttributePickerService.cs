/*
 * Shows the attribute picker as a modal dialog and packages its result. The view creates its own
 * view model, which is filled from the data provider before the dialog opens and torn down after
 * it closes. The chosen attributes are read only after Teardown.
 */
using Frontend.Controls.WPF.AttributePicker;
using Frontend.WPF.Dialogs;
using Languages;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    internal class AttributePickerService : IAttributePickerService
    {
        public AddRemoveColumnsDialogResultSet ShowDialog(IAttributeDataProvider dataProvider)
        {
            var include = new AttributePickerView();
            // The cast throws if the view's DataContext is not an AttributePickerViewModel.
            var vm = (AttributePickerViewModel)include.DataContext;
            vm.Populate(dataProvider);
            var dialogResult = new DialogHelper().ShowModal(include, vm, Language.GetLang("LANG_CHOOSE_COLUMNS_TO_INCLUDE"), include.DefaultWidth, include.DefaultHeight);
            vm.Teardown();

            // The used attributes are collected whatever the dialog result was.
            return new AddRemoveColumnsDialogResultSet(dialogResult, vm.GetUsedAttributes());
        }
    }
}
