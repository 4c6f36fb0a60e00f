namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Yes is 0, so an unset value means virtualization is used.
    /// </summary>
    public enum UseVirtualization { Yes, No}
}
