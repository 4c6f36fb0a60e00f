using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.View.LogDialog;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    /// <summary>
    /// The difference view of one log record (the log windows' diff dialog): what changed, when, by
    /// whom, in which change list, the note, and the old value beside the new one. A null record
    /// (no row selected) shows nothing.
    /// </summary>
    public class LogDialogViewModel : ViewModelBase<LogDialogView>
    {
        private LogRecordNew record;

        public LogDialogViewModel(LogDialogView view) : base(view)
        {
        }

        public bool HasRecord => record != null;
        public string What => record?.What ?? string.Empty;
        public string When => record?.WhenFormatted ?? string.Empty;
        public string User => record?.User ?? string.Empty;
        public string ChangelistName => record?.ChangelistName ?? string.Empty;
        public string Comment => record?.Comment ?? string.Empty;
        public string OldValue => record?.OldValue ?? string.Empty;
        public string NewValue => record?.NewValue ?? string.Empty;

        public void SetLogRecord(LogRecordNew logRecord)
        {
            record = logRecord;
            // Every shown value comes from the record, so all bindings refresh at once.
            OnPropertyChanged(string.Empty);
        }
    }
}
