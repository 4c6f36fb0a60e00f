using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A dropdown button whose menu has two levels; the client's ribbon always draws it with its
    /// large two-level template (014 RibbonButtonDataTemplateSelector).
    /// </summary>
    public class ToolbarDropdownButtonWithTwoLevelsViewModel : ToolbarDropdownButtonViewModel
    {
        public ToolbarDropdownButtonWithTwoLevelsViewModel(string header, string largeIconName, string smallIconName, Mediator mediator, IMenuItemProvider popup)
            : base(header, largeIconName, smallIconName, mediator, popup)
        {
        }
    }
}
