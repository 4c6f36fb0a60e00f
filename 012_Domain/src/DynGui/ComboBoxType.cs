/*
 * Lists the display styles for a choice field; no member has value 5.
 */
namespace Domain.DynGui
{
    public enum ComboBoxType
    {
        RadioButtonClassic = 1,
        RadioButtonNoBorder = 2,
        RadioButtonNoBorderHorizontal = 3,
        ComboBoxClassic = 4,
        ComboBoxEditable = 6,
        ComboBoxEditableDatabound = 7,
    }
}
