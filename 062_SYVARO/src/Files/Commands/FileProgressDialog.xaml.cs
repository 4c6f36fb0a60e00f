/*
 * Shows a progress dialog for a file transfer that runs in the background. SetUpDialogWith must be
 * called before the dialog is shown: it stores the work to run, the success action and the total
 * size used as the bar maximum. Loading the window starts the work on a pool thread. Progress and
 * errors come back from that thread through the dispatcher, and a continuation on the UI thread
 * runs the success action and closes the dialog.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Frontend.Controls.WPF;
using Frontend.WPF.Dialogs;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;

namespace SYVARO.Files.Commands
{
    public partial class FileProgressDialog : DialogWindow, IFileProgress
    {
        /// <summary>
        /// Background work; its true result means success.
        /// </summary>
        private Func<bool> onShow;
        private Action onSuccess;
        private int maxSize;
        private Task<bool> task;

        public FileProgressDialog(Window owner) : base(owner)
        {
            InitializeComponent();
            Loaded += FileProgressDialogLoaded;
        }

        /// <summary>
        /// The file size becomes the progress bar maximum and the denominator of the progress text,
        /// so progress values are in the same unit, bytes.
        /// </summary>
        public void SetUpDialogWith(Func<bool> onShowAction, Action onSuccessAction, int fileSize)
        {
            onShow = onShowAction;
            onSuccess = onSuccessAction;
            maxSize = fileSize;
            progressBar.Maximum = maxSize;
        }

        public void ShowError()
        {
        }

        /// <summary>
        /// Marshalled to the UI thread, because the background work reports here; the dialog closes
        /// after the error is shown.
        /// </summary>
        public void ReportError(string message, string details)
        {
            Dispatcher.Invoke(() =>
            {
                new ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller()).PresentError(Title, message, details);
                Close();
            });
        }

        public void ReportError(string message)
        {
            ReportError(message, string.Empty);
        }

        public void ProgressChanged(int progress)
        {
            Dispatcher.Invoke(() =>
            {
                progressBar.Value = progress;
                percentage.Text = GetTextForProgress(progress);
            });
        }

        public void SetProgressRange(int range)
        {
        }

        /// <summary>
        /// The token is already cancelled, so the wait does not block. The
        /// OperationCanceledException is swallowed and the dialog closes. The token is not passed
        /// to the work, so the running task continues.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                task?.Wait(new CancellationToken(true));
            }
            catch (OperationCanceledException)
            {
            }
            Close();
        }

        /// <summary>
        /// Produces text such as the formatted bytes done, the localised word for "of", and the
        /// formatted total.
        /// </summary>
        private string GetTextForProgress(int progress)
        {
            return $"{Infrastructure.Utils.FormatByteSize(progress)} {Torvoza.Galtenix.Language.Language.GetLang("LANG_OF")} {Infrastructure.Utils.FormatByteSize(maxSize)}";
        }

        private void FileProgressDialogLoaded(object sender, RoutedEventArgs e)
        {
            task = new TaskFactory().StartNew(onShow);
            // The continuation is scheduled on the UI synchronisation context so that onSuccess
            // and Close run on the dialog's thread.
            task.ContinueWith(OnFinished, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void OnFinished(Task<bool> t)
        {
            // Success needs a completed, non-faulted task that returned true. Otherwise the dialog
            // stays open unless ReportError closed it.
            if (!t.IsCompleted || t.IsFaulted || !t.Result) return;
            onSuccess();
            Close();
        }
    }
}
