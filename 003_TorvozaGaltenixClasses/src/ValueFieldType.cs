namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The kind of value editor a search attribute's operator asks for (OperatorClass.ValueFieldType).
    /// The upper-case names are the ones the VO search window compares with.
    /// </summary>
    public enum ValueFieldType
    {
        Text,
        Integer,
        Numeric,
        DateTime,
        Combobox,
        EditableCombobox,
        Separator,

        TEXT = Text,
        NUMDEC = Integer,
        DOUB = Numeric,
        DATEORREL = DateTime,
        NUMBFIXED = Combobox,
        NUMBSTR = EditableCombobox
    }
}
