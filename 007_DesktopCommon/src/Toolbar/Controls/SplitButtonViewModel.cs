/*
 * Toolbar button that runs the first command directly and offers every command, the first
 * included, as a child button. It counts as visible when any child does.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    public class SplitButtonViewModel : ToolbarButtonViewModel
    {
        /// <summary>
        /// commands must hold at least one entry, because First throws on an empty sequence.
        /// </summary>
        public SplitButtonViewModel(Mediator scope, IEnumerable<IDesktopCommand> commands, string icon, string overlay) : base(scope, commands.First(), icon, overlay, CanExecuteThread.Background)
        {
            // This is a deferred query, so each enumeration of Buttons builds new child view
            // models.
            Buttons = commands.Select(c => new ToolbarButtonViewModel(scope, c, icon, "", CanExecuteThread.Background));
        }

        public IEnumerable<ToolbarButtonViewModel> Buttons { get; }

        public override bool CanBeVisible
        {
            get
            {
                return Buttons.Any(b => b.CanBeVisible);
            }
        }
    }
}
