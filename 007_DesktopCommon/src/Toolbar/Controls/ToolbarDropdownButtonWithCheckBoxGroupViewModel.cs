using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A dropdown button whose menu is a check box group; the client's ribbon always draws it with
    /// its large check box group template (014 RibbonButtonDataTemplateSelector).
    /// </summary>
    public class ToolbarDropdownButtonWithCheckBoxGroupViewModel : ToolbarDropdownButtonViewModel
    {
        public ToolbarDropdownButtonWithCheckBoxGroupViewModel(string header, string largeIconName, string smallIconName, Mediator mediator, IMenuItemProvider popup)
            : base(header, largeIconName, smallIconName, mediator, popup)
        {
        }
    }
}
