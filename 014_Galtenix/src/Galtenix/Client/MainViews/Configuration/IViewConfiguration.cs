/*
 * Common settings of a main view: its module, title, whether the current user may open it, sidebar
 * button, order, sidebar state, icon, overlap behaviour and keyboard shortcut.
 */
using System.Windows.Input;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;

namespace Galtenix.Client.MainViews.Configuration
{
    interface IViewConfiguration
    {
        ModuleType ModuleType { get; }
        string Title { get; }
        bool AvailableToCurrentUser { get; }
        bool HasSidebarButton { get; }
        int DesiredOrder { get; }
        SidebarState SidebarState { get; }
        string IconResourceName { get; }
        SidebarOverlapBehavior OverlapBehavior { get; }
        Key KeybindingKey { get; }
        ModifierKeys KeybindingModifierKeys { get; }
    }
}
