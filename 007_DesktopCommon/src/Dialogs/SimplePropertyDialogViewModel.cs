using System.ComponentModel;
using Desktop.Common.Property;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// The view model of a SimplePropertyDialog: shows the given property control under its header;
    /// closing the dialog with unsaved changes asks to save them (Cancel keeps it open).
    /// </summary>
    public class SimplePropertyDialogViewModel : ViewModelBase
    {
        private readonly PropertyControlViewModel propertyControlViewModel;

        public SimplePropertyDialogViewModel(SimplePropertyDialog dialog, PropertyControlViewModel propertyControlViewModel)
        {
            this.propertyControlViewModel = propertyControlViewModel;
            dialog.Closing += OnDialogClosing;
        }

        public string Title => propertyControlViewModel.Header;

        public PropertyControl PropertyControl => propertyControlViewModel.View;

        private void OnDialogClosing(object sender, CancelEventArgs e)
        {
            if (propertyControlViewModel.AskToSaveOrCancel() == AskResult.Cancel)
            {
                e.Cancel = true;
            }
        }
    }
}
