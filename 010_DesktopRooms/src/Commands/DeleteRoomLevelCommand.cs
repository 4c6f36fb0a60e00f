/*
 * Deletes the selected room level after the user confirms, taking one of two routes. An admin
 * deleting a level that still holds rooms or child levels must confirm a second time, and the
 * level is then deleted by a database function called with its id. Every other case deletes
 * through the injected persister. Both routes go through the scope's Delete pipeline and then
 * clear the RoomGroup cache. DeleteRoomLevelDynamicTitle derives from this class and changes only
 * the title.
 */
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Dialogs;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Commands
{
	public class DeleteRoomLevelCommand : DesktopCommand
	{
		private readonly ISqlExecuter sqlExecuter;
		private readonly IItemCache cache;
		private readonly IDbItemPersister<RoomLevel> persister;
	    private readonly IRoomLevelService roomLevelService;
	    private readonly IUserPermission userPermission;

	    public DeleteRoomLevelCommand(Mediator scope, 
            IUserPermission userPermission,
            ISqlExecuter sqlExecuter, 
            IItemCache cache, 
            IDbItemPersister<RoomLevel> persister,
            IRoomLevelService roomLevelService)
			: base(scope)
		{
		    this.userPermission = userPermission;
		    this.sqlExecuter = sqlExecuter;
			this.cache = cache;
			this.persister = persister;
		    this.roomLevelService = roomLevelService;
		    RefreshCanExecuteWhenSelectionChange<RoomLevel>();
		}

	    public override string Title
		{
			get { return Language.GetLang("LANG_DELETE"); }
		}

		/// <summary>
		/// The command is enabled only when a level is selected, that level has already been saved,
		/// and the user has write rights on rooms.
		/// </summary>
		protected override bool CanExecuteCore(object parameter)
		{
		    var selectedRoomLevel = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
		    if (selectedRoomLevel == null || selectedRoomLevel.IsNew)
                return false; //no selection or new item

			return userPermission.RoomRights.HasWritePermission();
		}

		protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
		    new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

		protected override void ExecuteCore(object parameter)
		{
			// First() depends on CanExecuteCore having required a selection; with an empty
			// selection it would throw.
			RoomLevel level = Scope.For<RoomLevel>().Selection.Get().First();

			if (!new WpfUtilWrapper().ConfirmDelete(string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ROOM_LEVEL"), level.NameAndNumber)))
				return;

		    // The second confirmation is needed only for an admin deleting a non-empty level; a
		    // non-admin with a non-empty level falls through to the persister route.
		    if (new HasAdminRole(userPermission).HasPermission && roomLevelService.HasRoomsOrChildrenLevels(level))
		    {   
                if (new WpfUtilWrapper().ConfirmDelete(
                        string.Format(Language.GetLang("LANG_DELETE_LEVEL_WITH_ROOM_OR_SUBLEVELS"), level.NameAndNumber))
                    ) {
                        Scope.For<RoomLevel>().Delete.Execute(new[] { level }, l =>
                        {
                            var paramDictionary = new ParamDictionary
                            {
                                {"id", l.Id}
                            };

                            // The level id is bound to the :id parameter, and the call's result is
                            // returned as the outcome of the delete.
                            return sqlExecuter.ExecuteNonQuery("SELECT delete_room_level(:id)", paramDictionary);
                        });
                }
            
                // On this path the RoomGroup cache is cleared whether or not the second
                // confirmation was accepted.
                cache.ClearCache<RoomGroup>();
		        return;
		    }

		    DeleteRoomLevelNonAdmin(level);
            cache.ClearCache<RoomGroup>();
        }

		/// <summary>
		/// Deletes through the persister; the delegate returns the persister's success so the
		/// Delete pipeline knows the outcome.
		/// </summary>
		private void DeleteRoomLevelNonAdmin(RoomLevel level)
		{
		    Scope.For<RoomLevel>().
                Delete.Execute(new[] {level}, c =>
                {
                    if (!persister.Delete(level)) 
                        return false;
                
                    return true;
		        }
            );
		}
	}
}
