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
        LetItRun = UI
    }
}
