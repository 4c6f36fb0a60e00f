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
        Zone = Yellow,
        // A value taken from a zone (003's RDS field data, as 013's RDSDynamicFieldData marks Zone):
        Reserved = Zone,
        // The names the desktop binders paint by: a tab with a changed field gets a red bar,
        // derived values and data-component dependencies the pale yellow, a manual mark blue.
        Nothing = None,
        InvalidMarkType = Changed,
        DataComponentDependendyMarkType = Yellow,
        Info = Yellow,
        Inherited = Yellow,
        ManualMark = Blue,
        Marked = Blue,
        Mandatory = Error,
        // The names 060's VO form elements draw by (GUIElement._MarkElement): no mark hides the
        // asterisk, a changed value gets a red one, an import error (003's ImportAttribute marks
        // ERROR/CLEAR_ERROR) a red background and its clearing none, a zone value the pale yellow.
        MaximumAmountFilled = None,
        WrongValue = Red,
        ExternalValue = Error,
        NoExternalValue = ClearError,
        CalculatedValue = Yellow
    }
}
