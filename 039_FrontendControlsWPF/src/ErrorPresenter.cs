using Frontend.Infrastructure;
using Frontend.WPF.Utils;
using TaskDialogInterop;

namespace Frontend.Controls.WPF
{
    /// <summary>
    /// Shows an error as a task dialog over the client's main window: the message as its main
    /// instruction, the details (when there are any) as expandable information. Errors raised on
    /// background threads are shown on the UI thread.
    /// </summary>
    public class ErrorPresenter : IErrorPresenter
    {
        private readonly IUiThreadMarshaller uiThreadMarshaller;

        public ErrorPresenter(IUiThreadMarshaller uiThreadMarshaller)
        {
            this.uiThreadMarshaller = uiThreadMarshaller;
        }

        public void PresentError(string title, string message, string details)
        {
            this.uiThreadMarshaller.MarshallMethod(() => TaskDialog.Show(new TaskDialogOptions
            {
                Owner = GaltenixClient.Current.MainWindow,
                Title = title,
                MainInstruction = message,
                ExpandedInfo = string.IsNullOrEmpty(details) ? null : details,
                MainIcon = VistaTaskDialogIcon.Error,
                CommonButtons = TaskDialogCommonButtons.Close
            }));
        }
    }
}
