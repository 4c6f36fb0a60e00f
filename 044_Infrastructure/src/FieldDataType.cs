namespace Infrastructure
{
    /// <summary>
    /// Unknown is 0, so a field type left unset reads as Unknown.
    /// </summary>
    public enum FieldDataType
    {
        Unknown = 0,
        Button,
        ButtonSelect,
        ComboBox,
        DateTime,
        Gui,
        Logic,
        MultiLineText,
        Number,
        RichText,
        Text,
        Color,
        Note
    }
}
