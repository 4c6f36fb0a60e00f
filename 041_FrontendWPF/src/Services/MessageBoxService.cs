/*
 * Implements IMessageBoxService by handing each dialog call to DispatcherHelper.Invoke as a
 * lambda. Inside that lambda, a fresh WpfUtilWrapper shows the dialog. Each method returns the
 * wrapper's result to the caller unchanged. The lambdas capture the arguments, so they reach the
 * wrapper as given.
 */
namespace Frontend.WPF.Services
{
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.Multithreading;
    using Frontend.WPF.ViewModel;
    using Languages;
    using System.Windows;

    public class MessageBoxService : IMessageBoxService
    {
        public MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return DispatcherHelper.Invoke(() => new WpfUtilWrapper().ShowMessageBox(messageText, caption, button, image, defaultResult));
        }

        public bool Confirm(string message, string caption)
        {
            return DispatcherHelper.Invoke(() => new WpfUtilWrapper().Confirm(message, caption));
        }

        public void Inform(string message, string caption)
        {
            DispatcherHelper.Invoke(() => new WpfUtilWrapper().Inform(message, caption));
        }

        public void Warn(string message, string caption)
        {
            DispatcherHelper.Invoke(() => new WpfUtilWrapper().Warn(message, caption));
        }

        public bool ShowDialog(Window win, ViewModelBase viewModel, bool setOwner)
        {
            return DispatcherHelper.Invoke(() => new WpfUtilWrapper().ShowDialog(win, viewModel, setOwner));
        }

        public bool? ShowDialog(Window win)
        {
            return DispatcherHelper.Invoke(() => new WpfUtilWrapper().ShowDialog(win));
        }

        public void Stop(string message, string caption)
        {
            DispatcherHelper.Invoke(() => new WpfUtilWrapper().Stop(message, caption));
        }

        public void Error(string message)
        {
            // Error reuses the Stop dialog, with the caption looked up by the LANG_ERROR key.
            DispatcherHelper.Invoke(() => new WpfUtilWrapper().Stop(message, Language.GetLang("LANG_ERROR")));
        }

        public MessageBoxResult YesNoCancel(string message, string caption)
        {
            // Argument order swaps here because the wrapper takes the caption first, then the
            // message. The same holds for YesNo and OkCancel.
            return DispatcherHelper.Invoke(() => new WpfUtilWrapper().ShowYesNoCancelDialog(caption, message));
        }


        public MessageBoxResult YesNo(string message, string caption)
        {
            // Caption first, message second, as in YesNoCancel.
            return DispatcherHelper.Invoke(()=> new WpfUtilWrapper().ShowYesNoDialog(caption, message));
        }

        public void ErrorWithDetail(string error, string message)
        {
            // Error text and message pass through in the same order the caller gave them.
            DispatcherHelper.Invoke(() => new WpfUtilWrapper().ErrorWithDetail(error, message));
        }

        public MessageBoxResult OkCancel(string message, string caption)
        {
            // Caption first, message second, as in YesNoCancel.
            return DispatcherHelper.Invoke(() => new WpfUtilWrapper().ShowOKCancelDialog(caption, message));
        }
    }
}
