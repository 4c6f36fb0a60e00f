/*
 * Shared base for room commands that need exactly one selected room. CanExecuteCore requires a
 * selection count of one, and GetRoom returns the first selected room or null. No static
 * permission checks apply.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Commands
{
	public abstract class RoomFromRoomTemplateCommandBase : DesktopCommand
	{
		protected RoomFromRoomTemplateCommandBase(Mediator scope) : base(scope)
		{
			RefreshCanExecuteWhenSelectionChange<Room>();
		}

		protected override bool CanExecuteCore(object parameter)
		{
			return Scope.For<Room>().Selection.Get().Count() == 1;
		}

		protected Room GetRoom()
		{
			return Scope.For<Room>().Selection.Get().FirstOrDefault();
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return EmptyPermissionChecks;
		}
	}
}
