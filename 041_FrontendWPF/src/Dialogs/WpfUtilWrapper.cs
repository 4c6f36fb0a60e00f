/*
 * Wraps message boxes, task dialogs and window dialogs behind IWpfUtilWrapper, all tied to one
 * owner window fixed at construction: the given owner, or else the main window. Many prompts run
 * through FadeHelper.Show. The message-box and task-dialog calls pass a null dialog, so nothing is
 * dimmed, while ShowDialog(Window, ViewModelBase) passes the window and its owner and does dim the
 * owner. Message boxes built from the stored owner go through ShowMessageBoxWithOrWithoutOwner;
 * Stop and ErrorWithDetail call MessageBox and TaskDialog directly.
 */
using Frontend.WPF.Dialogs;

namespace Frontend.WPF.Dialogs
{
    using System;
    using System.Windows;
    using Frontend.WPF.ViewModel;
    using TaskDialogInterop;
    using Frontend.Infrastructure;

    using Res = Languages.Language;

    public class WpfUtilWrapper : IWpfUtilWrapper
    {
        private readonly Window dialogOwner;

        public WpfUtilWrapper()
        {
            // Throws NullReferenceException when no current client exists; the owner can still be
            // null if the client has no main window.
            this.dialogOwner = GaltenixClient.Current.MainWindow;
        }

        public WpfUtilWrapper(Window owner)
        {
            this.dialogOwner = owner ?? GaltenixClient.Current.MainWindow;
        }

        public bool ShowDialog(Window win, ViewModelBase viewModel, bool setOwner)
        {
            return DialogHelper.ShowDialog(win, viewModel, setOwner);
        }

        public bool? ShowDialog(Window win)
        {
            return DialogHelper.ShowDialog(win);
        }

        public bool ShowDialog(Window win, ViewModelBase viewModel)
        {
            // Owner and centring are set here before DialogHelper is called with false; passing
            // win to FadeHelper dims this owner to 0.75 opacity while the dialog is open.
            win.Owner = this.dialogOwner;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            return FadeHelper.Show(() => DialogHelper.ShowDialog(win, viewModel, false), win, this.dialogOwner);
        }

        [System.CLSCompliant(false)]
        public TaskDialogResult ShowDialog(TaskDialogOptions options)
        {
            // Only the options carry the owner; FadeHelper gets null for both windows, so no fade
            // is applied.
            options.Owner = this.dialogOwner;

            return FadeHelper.Show(() => TaskDialog.Show(options), null, null);
        }

        public MessageBoxResult ShowOKCancelDialog(string caption, string message)
        {
            return FadeHelper.Show(() => this.ShowMessageBoxWithOrWithoutOwner(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.None), null, null);
        }

        public bool AskFor(string message, string caption)
        {
            // AskFor uses No as the default answer and Confirm uses Yes; both return true only
            // when the user picks Yes.
            return this.ShowMessageBoxWithOrWithoutOwner(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes;
        }

        public bool Confirm(string message, string caption)
        {
            return FadeHelper.Show(() => this.ShowMessageBoxWithOrWithoutOwner(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes), null, null) == MessageBoxResult.Yes;
        }

        public bool ConfirmDelete(string message)
        {
            // No is the default answer for deletions; only an explicit Yes confirms.
            return FadeHelper.Show(() => this.ShowMessageBoxWithOrWithoutOwner(message, Res.GetLang("LANG_DELETE"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No), null, null) == MessageBoxResult.Yes;
        }

        public void Warn(string message, string caption)
        {
            this.ShowMessageBoxWithOrWithoutOwner(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.None);
        }

        public void Inform(string message, string caption)
        {
            this.ShowMessageBoxWithOrWithoutOwner(message, caption, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.None);
        }

        public MessageBoxResult ShowYesNoCancelDialog(string caption, string message)
        {
            return FadeHelper.Show(() => this.ShowMessageBoxWithOrWithoutOwner(message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel), null, null);
        }

        public MessageBoxResult ShowYesNoDialog(string caption, string message)
        {
            return FadeHelper.Show(() => this.ShowMessageBoxWithOrWithoutOwner(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No), null, null);
        }

        public MessageBoxResult ShowYesNoWarningDialog(string message)
        {
            return FadeHelper.Show(() => this.ShowMessageBoxWithOrWithoutOwner(message, Res.GetLang("LANG_WARNING"), MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No), null, null);
        }

        /// <summary>
        /// Unlike the other prompts, Stop ignores the stored owner and shows a message box without
        /// an owner.
        /// </summary>
        public void Stop(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        public void ErrorWithDetail(string error, string message)
        {
            // The owner comes from the main window handle, not the stored owner; the error text
            // goes into the expandable details area and the message becomes the body.
            TaskDialog.Show(new TaskDialogOptions
            {
                MainInstruction = Res.GetLang("LANG_CONNECTION_ERROR_HEADER"),
                Content = message,
                Title = Res.GetLang("LANG_ERROR"),
                CommonButtons = TaskDialogCommonButtons.Close,
                ExpandedInfo = error,
                MainIcon = VistaTaskDialogIcon.Error,
                DefaultButtonIndex = 1,
                OwnerHandle = GaltenixClient.Current.MainWindowHandle
            });
        }

        public MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return this.ShowMessageBoxWithOrWithoutOwner(message, caption, buttons, image, defaultResult);
        }

        private MessageBoxResult ShowMessageBoxWithOrWithoutOwner(string message, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            // The owner is null when construction found no main window; the overload without an
            // owner is used then.
            if (this.dialogOwner == null)
            {
                return MessageBox.Show(message, caption, buttons, image, defaultResult);
            }

            return MessageBox.Show(this.dialogOwner, message, caption, buttons, image, defaultResult);
        }
    }
}
