/*
 * Options for the open-file dialog: the multi-selection flag and the file type filter.
 */
namespace Desktop.Common.Dialogs
{
    public class OpenFileDialogArgs
    {
        public bool MultiSelect { get; set; }
        public string Filter { get; set; }
    }
}
