/*
 * Progress and log state for article synchronization, bound by a WPF view. A caller starts a run
 * with a maximum value and advances it step by step. It may append log text and nested
 * sub-progress ranges. It then marks the run done, after which the close command becomes
 * available. Errors are shown directly in Revit task dialogs.
 */
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.FileServices;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Languages;
using System.Text;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    using Language = Languages.Language;
    public class ArticleSyncProgressViewModel : ViewModelBase, IFileProgress
    {
        private int progressValue;
        private StringBuilder log;

        public ArticleSyncProgressViewModel()
        {
            // Close is allowed only while no run is in progress; RaiseCanExecuteChanged is called
            // whenever ProgressRunning changes.
            CloseProgressCommand = new DelegateCommand(o => CloseProgress(), p => ProgressRunning == false);
            log = new StringBuilder();
        }

        public bool ShowProgress { get; set; }
        public bool HideProgress { get { return !ShowProgress; } }
        /// <summary>
        /// The setter raises its own notification and calls WpfUtil.DoEvents, so each
        /// AdvanceProgress step is pushed to the view at once.
        /// </summary>
        public int ProgressValue
        {
            get { return progressValue; }
            private set
            {
                progressValue = value;
                Notify(() => ProgressValue);
                WpfUtil.DoEvents();
            }
        }
        public int ProgressMaxValue { get; private set; }
        /// <summary>
        /// Built from the StringBuilder on every read, so each Log notification yields the full
        /// accumulated text.
        /// </summary>
        public string Log { get { return log.ToString(); } }
        public string ProgressHeader { get; private set; }
        public bool ProgressRunning { get; private set; }
        public DelegateCommand CloseProgressCommand { get; set; }
        public void StartProgress(int progressMaxValue)
        {
            SetShowProgress(true, progressMaxValue);
        }

        public void AdvanceProgress()
        {
            ProgressValue++;
        }

        /// <summary>
        /// AppendLog and AppendLogLine both append a line break after the text.
        /// </summary>
        public void AppendLog(string text)
        {
            log.AppendLine(text);
            Notify(() => Log);
            WpfUtil.DoEvents();
        }

        public void AppendLogLine(string text)
        {
            log.AppendLine(text);
            Notify(() => Log);
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// The progress stays visible and the log is kept, so the user can read the results before
        /// closing.
        /// </summary>
        public void SetProgressDone()
        {
            ProgressRunning = false;
            ProgressHeader = Language.GetLang("LANG_FINISHED");
            Notify(() => ProgressHeader);
            Notify(() => ProgressRunning);
            Notify(() => Log);
            CloseProgressCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Hides the progress, resets the maximum to 0 and starts an empty log for the next run.
        /// </summary>
        public void CloseProgress()
        {
            SetShowProgress(false, 0);
            log = new StringBuilder();
        }

        /// <summary>
        /// The flag sets both visibility and running state. Starting therefore shows the progress
        /// and blocks close; closing hides it and ends the run.
        /// </summary>
        private void SetShowProgress(bool l, int maxValue)
        {
            ProgressHeader = Language.GetLang("LANG_PLEASE_WAIT");
            ProgressMaxValue = maxValue;
            ShowProgress = l;
            ProgressValue = 0;
            ProgressRunning = l;
            Notify(() => ProgressHeader);
            Notify(() => ShowProgress);
            Notify(() => HideProgress);
            Notify(() => ProgressMaxValue);
            CloseProgressCommand.RaiseCanExecuteChanged();
            WpfUtil.DoEvents();
        }

        public void ShowError()
        {
            ShowProgress = true;
        }

        public void ReportError(string message)
        {
            Autodesk.Revit.UI.TaskDialog.Show(Language.GetLang("LANG_ERROR"), message);
        }

        public void ReportError(string message, string details)
        {
            var td = new Autodesk.Revit.UI.TaskDialog(Language.GetLang("LANG_ERROR"))
            {
                MainInstruction = message,
                ExpandedContent = details
            };

            td.Show();
        }

        /// <summary>
        /// The argument is an increment, not an absolute value. For example, with a range of 10,
        /// calls with 4, 4 and 4 reach 12, which hides the sub-bar on the third call. The bar stays
        /// hidden until SetProgressRange is called again.
        /// </summary>
        public void ProgressChanged(int progress)
        {
            SubProgressValue += progress;
            Notify(() => SubProgressValue);

            if (SubProgressValue >= SubProgressMaxValue)
            {
                ShowSubProgressBar = false;

                Notify(() => ShowSubProgressBar);
            }

            WpfUtil.DoEvents();
        }

        /// <summary>
        /// SubProgressValue is reset here, so each new range starts counting from zero.
        /// </summary>
        public void SetProgressRange(int range)
        {
            SubProgressMaxValue = range;
            SubProgressValue = 0;
            Notify(() => SubProgressValue);

            ShowSubProgressBar = true;

            Notify(() => SubProgressMaxValue);
            Notify(() => ShowSubProgressBar);
            WpfUtil.DoEvents();
        }

        public int SubProgressValue { get; private set; }

        public int SubProgressMaxValue { get; private set; }

        public bool ShowSubProgressBar { get; private set; }
    }
}
