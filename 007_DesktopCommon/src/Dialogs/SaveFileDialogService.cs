namespace Desktop.Common.Dialogs
{
    using Frontend.WPF.Dialogs;
    using Microsoft.Win32;

    /// <summary>
    /// Shows the system's save-file dialog, set up from the args, through the common dialog service
    /// (its owner is the registered view).
    /// </summary>
    public class SaveFileDialogService : ISaveFileDialogService
    {
        public SaveFileDialogResult ShowSaveFileDialog(SaveFileDialogArgs args)
        {
            var dialog = new SaveFileDialog
            {
                Filter = args.Filter,
                DefaultExt = args.DefaultExt,
                AddExtension = args.AddExtension,
                FilterIndex = args.FilterIndex,
                Title = args.Title,
                InitialDirectory = args.InitialDirectory,
                FileName = args.FileName,
                OverwritePrompt = args.OverwritePrompt
            };
            // ShowDialog runs before FileName is read (arguments are evaluated left to right).
            return new SaveFileDialogResult(DialogServiceBase.CommonDialogService.ShowDialog(dialog), dialog.FileName);
        }
    }

    public class SaveFileDialogArgs
    {
        public string Filter { get; set; }

        public string DefaultExt { get; set; }

        public bool AddExtension { get; set; } = true;

        public int FilterIndex { get; set; } = 1;

        public string Title { get; set; }

        public string InitialDirectory { get; set; }

        public string FileName { get; set; }

        public bool OverwritePrompt { get; set; } = true;
    }

    public class SaveFileDialogResult
    {
        public SaveFileDialogResult(bool? result, string fileName)
        {
            Result = result;
            FileName = fileName;
        }

        public bool? Result { get; }

        public string FileName { get; }
    }
}
