/*
 * Declares the dialog calls the client makes over its main window. They come in three kinds:
 * window dialogs, a task dialog driven by TaskDialogOptions, and message boxes of fixed shape
 * (yes/no, OK/cancel, warning, error). ShowMessageBox is the general form, with buttons, icon and
 * default result all given.
 */
namespace Frontend.WPF.Dialogs
{
    using System.Windows;
    using Frontend.WPF.ViewModel;
    using TaskDialogInterop;

    /// <summary>
    /// Dialogs, task dialogs and message boxes shown over the client's main window.
    /// </summary>
    public interface IWpfUtilWrapper
    {
        /// <summary>
        /// setOwner chooses whether the window is given an owner before it is shown.
        /// </summary>
        bool ShowDialog(Window win, ViewModelBase viewModel, bool setOwner);

        bool? ShowDialog(Window win);

        bool ShowDialog(Window win, ViewModelBase viewModel);

        TaskDialogResult ShowDialog(TaskDialogOptions options);

        /// <summary>
        /// The caption comes first here and in the Show…Dialog calls, but second in AskFor,
        /// Confirm, Warn, Inform and Stop.
        /// </summary>
        MessageBoxResult ShowOKCancelDialog(string caption, string message);

        bool AskFor(string message, string caption);

        bool Confirm(string message, string caption);

        bool ConfirmDelete(string message);

        void Warn(string message, string caption);

        void Inform(string message, string caption);

        MessageBoxResult ShowYesNoCancelDialog(string caption, string message);

        MessageBoxResult ShowYesNoDialog(string caption, string message);

        MessageBoxResult ShowYesNoWarningDialog(string message);

        void Stop(string message, string caption);

        void ErrorWithDetail(string error, string message);

        MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult);
    }
}
