/*
 * Implemented by types that build a submenu on request.
 */
namespace Frontend.Controls.WPF.ContextMenu
{
    public interface ISubMenuBuilder
    {
        void BuildSubMenu();
    }
}
