namespace Frontend.WPF.Dialogs.ViewFirst
{
    /// <summary>
    /// A dialog declared in XAML (for example behind a context menu item) that shows itself.
    /// </summary>
    public interface IDialog
    {
        void Show();
    }
}
