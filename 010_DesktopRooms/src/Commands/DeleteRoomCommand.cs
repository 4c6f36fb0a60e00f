/*
 * Deletes the selected rooms after a confirmation, checking permissions and removing what hangs on
 * the rooms first. The order is: permission checks on equipment lists and system occurrences,
 * deletion of non-standard RDS data, deletion of each equipment list type's lists, and only then
 * the rooms themselves. Each step can end the command, with a warning or silently, and steps
 * already done stay done.
 */
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class DeleteRoomCommand : DesktopCommand
	{
		private readonly IUserPermission userPermission;
		private readonly IProject project;
		private readonly IRoomDeletionService roomDeletionService;
		private readonly IEquipmentListService equipmentListService;
		private readonly IRoomRDSService roomRdsService;
		private readonly IItemCache itemCache;
		private readonly IMessageBoxService messageBoxService;
		private readonly IArticleOccurrenceService articleOccurrenceService;

		/// <summary>
		/// Encapsulates all the conditional logic for deleting a Room.
		/// </summary>
		public DeleteRoomCommand(
			Mediator scope,
			IUserPermission userPermission,
			IProject project,
			IRoomDeletionService roomDeletionService,
			IEquipmentListService equipmentListService,
			IRoomRDSService roomRDSService,
			IArticleOccurrenceService articleOccurrenceService,
			IItemCache itemCache,
			IMessageBoxService messageBoxService) : base(scope)
		{
			this.messageBoxService = messageBoxService;
			this.itemCache = itemCache;
			this.roomRdsService = roomRDSService;
			this.userPermission = userPermission;
			this.project = project;
			this.articleOccurrenceService = articleOccurrenceService;
			this.roomDeletionService = roomDeletionService;
			this.equipmentListService = equipmentListService;
			this.RefreshCanExecuteWhenSelectionChange<Room>();
			// Re-evaluates availability when a selected room changes, not only when the selection
			// does.
			this.RefreshCanExecuteWhenItemChange<Room>();
		}

		public override string Title { get { return Language.GetLang("LANG_DELETE_ROOM"); } }

		/// <summary>
		/// Admin role and at least write permission on rooms are both listed as minimum checks; how
		/// they combine is decided by the base class.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new IStaticPermissionCheck[]
			{
				new HasAdminRole(this.userPermission),
				new HasAtLeastWriteRoomPermission(this.userPermission)
			};
		}

		protected override bool CanExecuteCore(object parameter)
		{
			// Counts the raw selection, so rooms marked deleted also enable the command.
			return this.Scope.For<Room>().Selection.Get().Count > 0;
		}

		protected override void ExecuteCore(object parameter)
		{
			var rooms = this.Scope.For<Room>().Selection.Get();

			// Guards a null selection as well as an empty one.
			if (rooms == null || rooms.Count < 1)
			{
				return;
			}

			if (!this.messageBoxService.Confirm(Language.GetLang("LANG_CONFIRM_DELETE_ROOM"), Language.GetLang("LANG_DELETE_ROOM")))
			{
				return;
			}

			// Without limited equipment permission, any selected room holding an equipment list
			// blocks the whole deletion.
			var hasLimitedPermission = new HasAtLeastLimitedEquipmentPermission(this.userPermission);

			//All selected rooms
			if (!hasLimitedPermission.HasPermission && this.equipmentListService.RoomsHasAnyEquipmentLists(rooms))
			{
				this.messageBoxService.Warn(Language.GetLang("LANG_CANT_MARK_ROOM_EQUIPMENT_LIST"), this.Title);
				return;
			}

			var hasReadPermission = new HasAtLeastReadEquipmentPermission(this.userPermission);

			if (hasReadPermission.HasPermission)
			{
				// Adds the selection's occurrences that are members of a system and those that are
				// roots of a system in the project; any positive sum requires system write
				// permission. The check runs only for users with at least read equipment
				// permission.
				var deletableRoomCount = this.articleOccurrenceService.GetOccurrencesMemberOfSystemCountFor(rooms)
				                         + this.articleOccurrenceService.GetOccurrencesRootInSystemCountFor(this.project, rooms);

				var hasSystemWritePermission = new HasAtLeastWriteSystemPermission(this.userPermission);

				if (!hasSystemWritePermission.HasPermission && deletableRoomCount > 0)
				{
					this.messageBoxService.Warn(Language.GetLang("LANG_MISSING_SYSTEM_PERMISSION_IN_ROOM"), this.Title);
					return;
				}
			}

			// Only rooms whose RDS type is not standard go to DeleteRDS; a false result stops
			// before any equipment list or room is deleted.
			if (rooms.Any(room => room.RdsType != RDSStatus.Standard) && !this.roomRdsService.DeleteRDS(rooms.Where(room => room.RdsType != RDSStatus.Standard)))
			{
				return;
			}

			// Any stops at the first type whose Delete returns false, so types visited earlier
			// have already lost their lists when the command returns.
			if (this.itemCache.Items<EquipmentListType>().Any(roomEquipmentType => !this.equipmentListService.Delete(rooms, roomEquipmentType)))
			{
				return;
			}

			// ExecuteMany hands the whole selection to the service once.
			this.Scope.For<Room>().Delete.ExecuteMany(rooms, selection => this.roomDeletionService.DeleteRooms(selection));
		}
	}
}
