/*
 * Builds a Win32 OpenFileDialog from the multi-select and filter arguments, shows it through the
 * shared CommonDialogService, and returns the dialog result together with the selected file names.
 */
namespace Frontend.WPF.Dialogs
{
    using Microsoft.Win32;

    public class OpenFileDialogService : IOpenFileDialogService
    {
        public OpenFileDialogResult OpenFileDialog(OpenFileDialogArgs args)
        {
            var dialog = new OpenFileDialog() { Multiselect = args.MultiSelect, Filter = args.Filter };
            // FileNames is read after the dialog has closed, so it reflects the user's final
            // selection; args must not be null.
            return new OpenFileDialogResult(DialogServiceBase.CommonDialogService.ShowDialog(dialog), dialog.FileNames);
        }
    }

    public class OpenFileDialogArgs
    {
        public bool MultiSelect { get; set; }

        public string Filter { get; set; }
    }

    public class OpenFileDialogResult
    {
        public OpenFileDialogResult(bool? result, string[] fileNames)
        {
            Result = result;
            FileNames = fileNames;
        }

        public bool? Result { get; }

        public string[] FileNames { get; }
    }
}
