/*
 * Shows a Win32 open-file dialog through the common dialog service and returns its outcome and
 * file names.
 */
using Frontend.WPF.Dialogs;
using Microsoft.Win32;

namespace Desktop.Common.Dialogs
{
    public class OpenFileDialogService : IOpenFileDialogService
    {
        public OpenFileDialogResult OpenFileDialog(OpenFileDialogArgs args)
        {
            var dialog = new OpenFileDialog()
            {
                Multiselect = args.MultiSelect,
                Filter = args.Filter
            };

            var v = DialogServiceBase.CommonDialogService.ShowDialog(dialog);

            // FileNames is read after the dialog closes, so it holds what the user picked,
            // whatever the returned outcome is.
            return new OpenFileDialogResult(v, dialog.FileNames);
        }
    }
}
