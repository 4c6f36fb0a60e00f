/*
 * Context menu entry whose submenu lists the places occurrences can be moved to. BuildSubMenu
 * rebuilds the submenu from the command factory each time it is called, creating one item per
 * command with the command's title as its header. The entry is disabled when the factory returns
 * no commands.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Occurrences.Commands;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;

namespace Desktop.Common.Occurrences
{
    public class MoveOccurrenceToContextMenuViewModel : ContextMenuItemViewModel, ISubMenuBuilder
    {
        private readonly IMoveOccurrencesToEqListCommandFactory moveOccurrencesToCommandFactory;

        public MoveOccurrenceToContextMenuViewModel(IMoveOccurrencesToEqListCommandFactory moveOccurrencesToCommandFactory)
        {
            Header = Languages.Language.GetLang("LANG_MOVE_OCCURRENCE_TO");
            IsSeparator = false;
            SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
            this.moveOccurrencesToCommandFactory = moveOccurrencesToCommandFactory;
        }

        public void BuildSubMenu()
        {
            // The submenu is cleared first so that repeated builds replace the items rather than
            // appending duplicates.
            SubMenuItems.Clear();

            var systemGroupCommands = moveOccurrencesToCommandFactory.GetCommands().AsList();
            foreach (var command in systemGroupCommands)
            {
                var menuItem = new ContextMenuItemViewModel(command.Title, command);
                SubMenuItems.Add(menuItem);
            }

            IsEnabled = SubMenuItems.Any();
        }
    }
}
