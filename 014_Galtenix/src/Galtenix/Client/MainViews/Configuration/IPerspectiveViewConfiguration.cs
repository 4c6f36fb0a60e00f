/*
 * Adds the toolbar layout and focus rules a perspective view uses.
 */
using Desktop.Common.Focus;
using Desktop.Common.Toolbar;

namespace Galtenix.Client.MainViews.Configuration
{
    interface IPerspectiveViewConfiguration : IViewConfiguration
    {
        IToolbarConfiguration ToolbarConfiguration { get; }
        IFocusRules FocusRules { get; }
    }
}
