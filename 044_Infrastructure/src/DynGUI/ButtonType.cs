namespace Infrastructure.DynGUI
{
    /// <summary>
    /// Layout of a button field: with or without text, choose and clear.
    /// </summary>
    public enum ButtonType
    {
        TextChooseClear,
        ReadonlyTextChooseClear,
        ReadonlyTextChoose,
        ButtonOnly,
        ComboboxChooseClear,
        // The names 007's PropertyField gives: a plain button captioned by GuiText (a browse-file
        // button), a combo box with its command button, and a find field without and with a
        // list of choices.
        Normal = ButtonOnly,
        ComboBoxWithCommandButton = ComboboxChooseClear,
        Find = ReadonlyTextChooseClear,
        FindWithList = ComboboxChooseClear
    }
}
