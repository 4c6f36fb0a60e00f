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
        ComboboxChooseClear
    }
}
