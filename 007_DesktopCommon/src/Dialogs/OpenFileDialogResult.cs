/*
 * Result of the open-file dialog: the nullable dialog outcome and the file names that were chosen.
 */
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs
{
    public class OpenFileDialogResult
    {
        public OpenFileDialogResult(bool? result, string[] fileNames)
        {
            Result = result;
            FileNames = fileNames;
        }

        public bool? Result { get;  }
        public string[] FileNames { get; }

       
    }
}
