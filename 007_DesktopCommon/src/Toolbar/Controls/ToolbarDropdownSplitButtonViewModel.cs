using System.Collections.Generic;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A split button that the client's ribbon draws with its dropdown split button template
    /// (014 RibbonButtonDataTemplateSelector); otherwise a <see cref="SplitButtonViewModel"/>.
    /// </summary>
    public class ToolbarDropdownSplitButtonViewModel : SplitButtonViewModel
    {
        public ToolbarDropdownSplitButtonViewModel(Mediator scope, IEnumerable<IDesktopCommand> commands, string icon, string overlay)
            : base(scope, commands, icon, overlay)
        {
        }
    }
}
