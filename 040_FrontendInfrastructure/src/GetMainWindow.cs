namespace Frontend.Infrastructure
{
    /// <summary>
    /// Hands a dialog the window that owns it.
    /// </summary>
    public delegate System.Windows.Window GetMainWindow();
}
