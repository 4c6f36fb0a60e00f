/*
 * Shows an open-file dialog from the given arguments and returns the user's choice.
 */
namespace Desktop.Common.Dialogs
{
    public interface IOpenFileDialogService
    {
        OpenFileDialogResult OpenFileDialog( OpenFileDialogArgs args );
    }
}
