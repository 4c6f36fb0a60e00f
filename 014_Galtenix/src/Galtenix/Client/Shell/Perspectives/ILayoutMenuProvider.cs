using Desktop.Common.Toolbar.Controls;

namespace Galtenix.Client.Shell.Perspectives
{
    /// <summary>
    /// The menu item provider of a perspective's layout menu (the client binds LayoutMenuProvider to it).
    /// </summary>
    internal interface ILayoutMenuProvider : IMenuItemProvider
    {
    }
}
