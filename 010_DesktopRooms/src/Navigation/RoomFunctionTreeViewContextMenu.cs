/*
 * Builds the context menu for the room-function tree from what is currently selected in the shared
 * mediator scope. Each entry is a command created through the command factory, and the command's
 * own Title is used as the menu header, so the menu text follows the command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Desktop.Common.Commands;
using Desktop.Rooms.Commands;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Navigation
{
  public class RoomFunctionTreeViewContextMenu : IContextMenuItemsProvider
  {
    private readonly Mediator scope;
    private readonly IRoomFunctionNameLocator nameLocator;
    private readonly ICommandFactory cmdFactory;

    public RoomFunctionTreeViewContextMenu(Mediator scope, IRoomFunctionNameLocator nameLocator, ICommandFactory cmdFactory)
    {
      this.scope = scope;
      this.nameLocator = nameLocator;
      this.cmdFactory = cmdFactory;
    }

    public IEnumerable<MenuItem> GetContextMenuItems()
    {
      var items = new List<MenuItem>();
      // Only the first selected room level counts. With none selected this is null, and null is
      // still passed to the name locator below.
      var roomlevel = scope.For<RoomLevel>().Selection.Get().FirstOrDefault();

      // New ranking level can only be created if root node is selected or a valid child rank level
      if (nameLocator.FindRoomLevelNameForChildLevel(roomlevel) != null)
      {
        var cmd = cmdFactory.Create<CreateRoomLevelCommandDynamicTitle>();
        items.Add(new MenuItem { Header = cmd.Title, Command = cmd });
      }

      // Delete, copy and move all act on an existing level, so they are offered only when one is
      // selected.
      if (roomlevel != null)
      {
        var cmd = cmdFactory.Create<DeleteRoomLevelDynamicTitle>();
        items.Add(new MenuItem { Header = cmd.Title, Command = cmd });

        var cmdCopy = cmdFactory.Create<CopyRoomLevelCommand>();
        items.Add(new MenuItem { Header = cmdCopy.Title, Command = cmdCopy });

        var cmdMove = cmdFactory.Create<MoveRoomLevelCommand>();
        items.Add(new MenuItem { Header = cmdMove.Title, Command = cmdMove });
      }

      var projectEntity = scope.For<ProjectEntity>().Selection.Get().FirstOrDefault();
      // Reload appears only when a project is selected and no level is. For example, a selected
      // project with no selected level gives create (if a name is found) and reload, but no
      // delete, copy or move.
      if (roomlevel == null && projectEntity != null)
      {
        var cmd = cmdFactory.Create<ReloadRoomLevelTreeCommand>();
        items.Add(new MenuItem { Header = cmd.Title, Command = cmd });
      }

      return items;
    }

  }
}
