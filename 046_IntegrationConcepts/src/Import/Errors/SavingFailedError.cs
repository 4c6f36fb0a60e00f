/*
 * Internal import error whose message is the text for LANG_FAILED_TO_SAVE. When an exception is
 * given, a line break and the exception's message follow it.
 */
using System;
using Languages;

namespace Integration.Concepts.Import.Errors
{
    internal sealed class SavingFailedError : IImportError
    {
        public SavingFailedError()
        {
            ErrorMessage = Language.GetLang("LANG_FAILED_TO_SAVE");
        }

        public SavingFailedError(Exception e)
        {
            ErrorMessage = Language.GetLang("LANG_FAILED_TO_SAVE") + "\n" + e.Message;
        }

        public string ErrorMessage { get; }
    }
}
