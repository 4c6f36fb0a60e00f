/*
 * View model for a progress display with a main bar, a sub bar, a text log and a close command. A
 * run is started with StartProgress, stepped with AdvanceProgress and the log calls, and finished
 * with SetProgressDone, which enables closing. CloseProgress then hides the display and starts a
 * fresh log. Sub-progress is driven separately through SetProgressRange and ProgressChanged. Each
 * state change raises notifications by expression and calls WpfUtil.DoEvents.
 */
using System.Text;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure.FileServices;
using Torvoza.Galtenix.Language;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public class ArticleSyncProgressViewModel : ViewModelBase, IFileProgress
    {
        private int progressValue;
        private StringBuilder log;

        public ArticleSyncProgressViewModel()
        {
            // Closing is allowed only while no run is in progress. The predicate is checked again
            // whenever RaiseCanExecuteChanged is called.
            CloseProgressCommand = new DelegateCommand(o => CloseProgress(), p => !ProgressRunning);
            log = new StringBuilder();
        }

        public bool ShowProgress { get; set; }
        /// <summary>
        /// Derived from ShowProgress and raises no notification of its own, so SetShowProgress
        /// notifies it explicitly.
        /// </summary>
        public bool HideProgress { get { return !ShowProgress; } }
    
        public int ProgressValue
        {
            get
            {
                return progressValue;
            }
            private set
            {
                progressValue = value;
                Notify(() => ProgressValue);
                WpfUtil.DoEvents();
            }
        }

        public int ProgressMaxValue { get; private set; }
        /// <summary>
        /// Rebuilt from the builder on every read, so a notification after appending is enough for
        /// bindings to see the new text.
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

        public void AppendLog(string text)
        {
            log.AppendLine(text);
            Notify(() => Log);
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Does the same as AppendLog: both add the text followed by a line break.
        /// </summary>
        public void AppendLogLine(string text)
        {
            log.AppendLine(text);
            Notify(() => Log);
            WpfUtil.DoEvents();
        }

        public void SetProgressDone()
        {
            ProgressRunning = false;
            ProgressHeader = Language.Language.GetLang("LANG_FINISHED");
            Notify(() => ProgressHeader);
            Notify(() => ProgressRunning);
            Notify(() => Log);
            
            CloseProgressCommand.RaiseCanExecuteChanged();
        }

        public void CloseProgress()
        {
            SetShowProgress(false, 0);
            log = new StringBuilder();
        }

        /// <summary>
        /// Shared by start and close, where l sets both visibility and the running state. The value
        /// is reset to 0 through the property, so that reset notifies itself.
        /// </summary>
        private void SetShowProgress(bool l, int maxValue)
        {
            ProgressHeader = Language.Language.GetLang("LANG_PLEASE_WAIT");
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
            TaskDialog.Show(Language.Language.GetLang("LANG_ERROR"), message);
        }

        /// <summary>
        /// The details go into the dialog's expanded area, beneath the message.
        /// </summary>
        public void ReportError(string message, string details)
        {
            TaskDialog taskDialog = new TaskDialog(Language.Language.GetLang("LANG_ERROR"))
            {
                MainInstruction = message,
                ExpandedContent = details
            };

            taskDialog.Show();
        }

        /// <summary>
        /// progress is a step added to the running sub value, not an absolute position. With a
        /// range of 10, calls of 4, 4 and 2 give 4, 8 and 10, and the bar is hidden on the third
        /// call.
        /// </summary>
        public void ProgressChanged(int progress)
        {
            SubProgressValue = SubProgressValue + progress;
            Notify(() => SubProgressValue);
            if (SubProgressValue >= SubProgressMaxValue)
            {
                ShowSubProgressBar = false;
                Notify(() => ShowSubProgressBar);
            }
            WpfUtil.DoEvents();
        }

        public void SetProgressRange(int range)
        {
            // The sub value is reset here, so each new range starts counting from zero.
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
