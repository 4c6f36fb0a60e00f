namespace Infrastructure.DynGUI
{
    /// <summary>
    /// Error is pinned to 4, so ClearError is 5 and Yellow is 6; value 3 is unused.
    /// </summary>
    public enum MarkType
    {
        None,
        Red,
        Blue,
        Error = 4,
        ClearError,
        Yellow,
        // What the marks stand for on a form:
        Standard = None,
        Changed = Red,
        Derived = Blue,
        Zone = Yellow
    }
}
