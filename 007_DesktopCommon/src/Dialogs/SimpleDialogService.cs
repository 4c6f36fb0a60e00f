/*
 * Implements simple modal prompts owned by the main window from the injected delegate: a bounded
 * number prompt, and two text prompts, one with an extra checkbox. Each method builds a dialog and
 * fills its view model. It then shows the dialog modally and, after the dialog closes, reads the
 * results back from the view model.
 */
using System.Windows;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs
{
    internal class SimpleDialogService  : ISimpleDialogService
    {
        /// <summary>
        /// Invoked on each prompt, so every dialog is owned by the window that is the main window
        /// at that moment.
        /// </summary>
        private readonly GetMainWindow getMainWindow;

        public SimpleDialogService(GetMainWindow getMainWindow)
        {
            this.getMainWindow = getMainWindow;
        }

        public int? AskForNumber(string title, string label, int initialValue, int minValue, int maxValue)
        {
            var viewModel = new NumberInputViewModel(getMainWindow.Invoke(), title, label, initialValue, minValue, maxValue);
            bool? result = new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel, true);
            // Only an explicit true counts. A false or null result, such as the window being
            // closed, yields null.
            if (result == true)
            {
                return viewModel.InputValue;
            }

            return null;
        }

        public bool AskForMultilineText(string title, string label, out string text)
        {
            var dialog = new TextInputDialog(getMainWindow.Invoke());

            // Assumes the dialog's DataContext is this view model type; any other type throws
            // InvalidCastException.
            var viewModel = (TextInputDialogViewModel)dialog.DataContext;
            viewModel.Title = title;
            viewModel.SubTitle = label;

            // The fade is applied against the client's current main window, not against the window
            // from the delegate.
            FadeHelper.Show(() => dialog.ShowDialog(), dialog, GaltenixClient.Current.MainWindow);

            // A null input becomes an empty string, so the out value is never null. It is filled
            // even when the user cancels, and the returned flag tells the two cases apart.
            text = viewModel.InputText ?? string.Empty; 
            return viewModel.DialogResult;
        }

        public bool AskForMultilineTextAndFlag(string title, string subTitle, string checkBoxTitle, out bool isChecked, out string text)
        {
            var dialog = new TextInputAndCheckBoxDialog(getMainWindow.Invoke());

            var viewModel = (TextInputAndCheckBoxDialogViewModel)dialog.DataContext;
            viewModel.Title = title;
            viewModel.SubTitle = subTitle;
            viewModel.MarkTitle = checkBoxTitle;

            FadeHelper.Show(() => dialog.ShowDialog(), dialog, GaltenixClient.Current.MainWindow);

            text = viewModel.InputText ?? string.Empty;
            // The view model starts with the box checked, so an untouched checkbox reports true.
            isChecked = viewModel.IsCheckBoxChecked;
            return viewModel.DialogResult;
        }
    }
}
