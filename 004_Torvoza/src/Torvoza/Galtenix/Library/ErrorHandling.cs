namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Chooses whether an error is shown in the UI, handled quietly, or thrown.
    /// </summary>
    public enum ErrorHandling
    {
        UI,
        Handle,
        Throw,
        // The standard handling runs (as UI).
        LetItRun = UI,
        // Older names of the same modes: the executer's default is UI (the error shown to the user).
        Default = UI,
        ErrorMessage = UI,
        ShowError = UI,
        DisplayError = UI,
        MESSAGEBOX = UI,
        SHOW_ERROR_DIALOG = UI,
        SHOW_MESSAGE_IF_ERROR = UI,
        ThrowError = Throw,
        ThrowExceptions = Throw
    }
}
