/*
 * Holds one settable running-number string as the overwrite dialog's result.
 */
namespace Desktop.Articles.Dialogs.OverwriteRunningNumber
{
    public class OverwriteArticleRunningNumberDialogResult
    {
        public string RunningNumber { get; set; }

    }
}
