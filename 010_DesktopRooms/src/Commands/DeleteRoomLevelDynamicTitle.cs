/*
 * A room-level delete command whose title includes the level name returned by the room-function
 * name locator. All delete behaviour is inherited unchanged.
 */
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using Languages;
using Infrastructure.Extensions;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Commands
{
	public class DeleteRoomLevelDynamicTitle : DeleteRoomLevelCommand
	{
		private readonly IRoomFunctionNameLocator roomLevelNameLocator;

		public DeleteRoomLevelDynamicTitle(Mediator scope,
		    IUserPermission userPermission,
		    IRoomFunctionNameLocator roomLevelNameLocator,
			ISqlExecuter executer,
			IItemCache cache,
			IDbItemPersister<RoomLevel> persister,
            IRoomLevelService roomLevelService)
			: base(scope, userPermission, executer, cache, persister, roomLevelService)
		{
			this.roomLevelNameLocator = roomLevelNameLocator;
		}

		public override string Title
		{
			get
			{
				// The title is rebuilt from the current selection on every read, and with nothing
				// selected the null level is passed to the locator. When the locator returns null,
				// only the plain delete text is shown, without a name after it.
				var level = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
				var foundName = roomLevelNameLocator.FindRoomLevelNameForLevel(level);
				return foundName != null ? 
				    "{0} {1}".FormatWith(Language.GetLang("LANG_DELETE"), foundName.Name) : 
				    "{0}".FormatWith(Language.GetLang("LANG_DELETE"));
			}
		}
	}
}
