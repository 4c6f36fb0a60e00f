/*
 * Declares three contracts for opening windows from view models. IDialogHelper shows modal dialogs
 * that take a view and its view model and gives a plain bool. IDialogService, with views it knows
 * from Register, gives a nullable bool as Window.ShowDialog does. IOpenFileDialogService takes its
 * settings as one OpenFileDialogArgs and returns one OpenFileDialogResult.
 */
namespace Frontend.WPF.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using Frontend.WPF.ViewModel;

    /// <summary>
    /// Shows views and windows as modal dialogs.
    /// </summary>
    public interface IDialogHelper
    {
        /// <summary>
        /// Takes a UserControl, the view model it binds to and a title; width and height default to
        /// 0 when a caller leaves them out.
        /// </summary>
        bool ShowModal(UserControl userControl, ViewModelBase viewModel, string windowTitle, int defaultWidth = 0, int defaultHeight = 0);

        bool ShowModalWithOkCancelButtons(UserControl userControl, ViewModelBase viewModel, string windowTitle, int defaultWidth = 0, int defaultHeight = 0);

        bool ShowModalDialogWithoutFadeBackground(Window win, ViewModelBase viewModel);

        bool ShowModal(Window window);

        bool ShowModal(Window window, ViewModelBase viewModel);
    }

    /// <summary>
    /// Shows dialogs, common dialogs and message boxes for view models.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Unregister is the counterpart of Register for the same view.
        /// </summary>
        void Register(FrameworkElement view);

        void Unregister(FrameworkElement view);

        /// <summary>
        /// T is the window type to show for viewModel, owned through ownerViewModel.
        /// </summary>
        bool? ShowDialog<T>(ViewModelBase ownerViewModel, ViewModelBase viewModel) where T : Window;

        bool? ShowDialog(Window dialog);

        /// <summary>
        /// Takes Win32 common dialogs such as the open and save file dialogs.
        /// </summary>
        bool? ShowDialog(Microsoft.Win32.CommonDialog dialog);

        void Show(Window window);

        MessageBoxResult ShowMessageBox(ViewModelBase ownerViewModel, string messageBoxText, string caption, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Information);
    }

    public interface IOpenFileDialogService
    {
        OpenFileDialogResult OpenFileDialog(OpenFileDialogArgs args);
    }
}
