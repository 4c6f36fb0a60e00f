/*
 * Shows messages by calling MessageBox.Show directly on the calling thread, without the
 * DispatcherHelper hop that MessageBoxService uses. Inform honours a quiet flag; ErrorWithDetail
 * always shows.
 */
namespace Frontend.WPF.Services
{
    using Frontend.WPF.ViewModel;
    using System;
    using System.Windows;

    public class MessageBoxServiceNoDispatcherHelper : IMessageBoxService
    {
        /// <summary>
        /// When true, Inform returns without showing anything. ErrorWithDetail does not read this
        /// flag.
        /// </summary>
        private readonly bool quietMode;

        /// <summary>
        /// Informational messages are shown unless quietMode is passed as true.
        /// </summary>
        public MessageBoxServiceNoDispatcherHelper(bool quietMode = false)
        {
            this.quietMode = quietMode;
        }

        public MessageBoxResult Show(string message, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            throw new NotImplementedException();
        }

        public bool Confirm(string message, string caption)
        {
            throw new NotImplementedException();
        }

        public void Inform(string message, string caption)
        {
            if (this.quietMode) return;
            // Asterisk is the information icon in WPF's MessageBoxImage.
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public void Warn(string message, string caption)
        {
            throw new NotImplementedException();
        }

        public bool ShowDialog(Window win, ViewModelBase viewModel, bool setOwner)
        {
            throw new NotImplementedException();
        }

        public bool? ShowDialog(Window win)
        {
            throw new NotImplementedException();
        }

        public void Stop(string message, string caption)
        {
            throw new NotImplementedException();
        }

        public void Error(string message)
        {
            throw new NotImplementedException();
        }

        public MessageBoxResult YesNoCancel(string message, string caption)
        {
            throw new NotImplementedException();
        }

        public MessageBoxResult YesNo(string message, string caption)
        {
            throw new NotImplementedException();
        }

        public void ErrorWithDetail(string error, string message)
        {
            // The message comes first and the error detail on the next line. For example, message
            // "Save failed" with error "Disk full" shows those two lines in that order.
            var errorMessage = message + Environment.NewLine + error;
            // Uses the fixed caption text ERROR rather than a language lookup.
            MessageBox.Show(errorMessage, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public MessageBoxResult OkCancel(string message, string caption)
        {
            throw new NotImplementedException();
        }
    }
}
