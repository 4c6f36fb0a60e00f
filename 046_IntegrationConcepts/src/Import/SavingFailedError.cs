/*
 * Import error carrying the localized "failed to save" text, optionally followed on a new line by
 * the given exception's message.
 */
namespace Integration.Concepts.Import
{
    internal sealed class SavingFailedError : IImportError
    {
        public SavingFailedError()
        {
            this.ErrorMessage = Languages.Language.GetLang("LANG_FAILED_TO_SAVE");
        }

        public SavingFailedError(System.Exception e)
        {
            this.ErrorMessage = Languages.Language.GetLang("LANG_FAILED_TO_SAVE") + "\n" + e.Message;
        }

        public string ErrorMessage { get; }
    }
}
