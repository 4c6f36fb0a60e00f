/*
 * Marks the selected rooms as deleted and records a reason the user enters, instead of removing
 * them. Only rooms that are not already marked are used, and the user must first confirm. Users
 * with equipment read rights are then blocked in two cases. The first is when the rooms sit in
 * equipment lists, unless their equipment rights are limited. The second is when the rooms hold
 * article occurrences tied to systems and the user lacks system write permission. The reason comes
 * from a multiline text dialog, and the marking runs through the scope's Edit pipeline via the
 * room deletion service.
 */
using System;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Dialogs;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class MarkRoomAsDeletedCommand : DesktopCommand
	{
	    private readonly IUserPermission userPermission;
	    private readonly IProject project;
        private readonly IRoomDeletionService roomDeletionService;
		private readonly IMessageBoxService messageBoxService;
		/// <summary>
		/// Lazy, so the dialog service is resolved only when a reason is actually asked for.
		/// </summary>
		private readonly Lazy<ISimpleDialogService> simpleDialogService;
        private readonly IArticleOccurrenceService articleOccurrenceService;
        private readonly IEquipmentListService equipmentListService;

        public MarkRoomAsDeletedCommand(Mediator scope,
            IUserPermission userPermission,
            IProject project,
            IRoomDeletionService roomDeletionService,
            Lazy<ISimpleDialogService> simpleDialogService,
            IMessageBoxService messageBoxService,
            IArticleOccurrenceService articleOccurrenceService,
            IEquipmentListService equipmentListService)
			: base(scope)
		{
			this.userPermission = userPermission;
		    this.project = project;
		    this.roomDeletionService = roomDeletionService;
			this.simpleDialogService = simpleDialogService;
		    this.articleOccurrenceService = articleOccurrenceService;
		    this.equipmentListService = equipmentListService;
		    this.messageBoxService = messageBoxService;
			RefreshCanExecuteWhenSelectionChange<Room>();
			// Also re-evaluated when a room changes, because marking a room changes its Deleted
			// flag and so the result of CanExecuteCore.
			RefreshCanExecuteWhenItemChange<Room>();
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_MARK_ROOM"); }
		}

		public override string ContextMenuGestureText
		{
			get { return "DEL"; }
		}

		protected override bool CanExecuteCore(object parameter)
		{
            // Enabled while at least one selected room is not yet marked.
            return this.Scope.For<Room>().Selection.Get().Any(r => !r.Deleted);
		}

		protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
		    new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

		protected override void ExecuteCore(object parameter)
		{
			string reason;
            
			// Rooms that are already marked are skipped in a mixed selection.
			var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            if (rooms.Count < 1)
                return;

            if(!messageBoxService.Confirm(Language.GetLang("LANG_CONFIRM_MARK"), Language.GetLang("LANG_MARK_ROOM")))
                return;

		    string markMessage, allowComment;

		    // One room gives a heading with its number, full name and the mark text; several rooms
		    // give only their function numbers joined by commas, such as "A, B, C".
		    if (rooms.Count == 1)
		    {
		        var room = rooms.First();   
		        markMessage = room.RoomFunctionNumber + " - " + room.FullName + ": " + Language.GetLang("LANG_MARK_ROOM");
		    }
		    else
		    {
		        markMessage = string.Join(", ", rooms.Select(r => r.RoomFunctionNumber));
		    }

		    // The equipment and system checks apply only to users who can read equipment; other
		    // users go straight to the reason dialog.
		    if (userPermission.EquipmentRights.HasReadPermission())
		    {
		        //User cant mark the room if the room is in equipment list
                //if User is limited with Equipment AND User have Equipment list PERMISSION then he/her can mark Room
		        if (!userPermission.EquipmentRights.HasLimitedPermission())
		        {
		            if (equipmentListService.RoomsHasAnyEquipmentLists(rooms))
		            {
		                messageBoxService.Warn(Language.GetLang("LANG_CANT_MARK_ROOM_EQUIPMENT_LIST"), Title);
		                return;
		            }
		        }

		        // Adds occurrences that are system members to those that are system roots in this
		        // project; any total above zero requires system write permission.
		        var occurrenceCount = articleOccurrenceService.GetOccurrencesMemberOfSystemCountFor(rooms) +
		                              articleOccurrenceService.GetOccurrencesRootInSystemCountFor(project, rooms);

		        if (!new HasAtLeastWriteSystemPermission(userPermission).HasPermission && occurrenceCount > 0)
		        {
		            messageBoxService.Warn(Language.GetLang("LANG_MISSING_SYSTEM_PERMISSION_IN_ROOM"), Title);
		            return;
		        }
		    }

		    allowComment = Language.GetLang("LANG_ENTER_MARK_REASON");
           	
		    // Cancelling the reason dialog ends the command without changes.
		    if (!this.simpleDialogService.Value.AskForMultilineText(markMessage, allowComment, out reason))
		        return;

			// The Edit pipeline receives the filtered rooms, and the entered reason is passed to
			// the deletion service.
			this.Scope.For<Room>().Edit.Execute(rooms, room => roomDeletionService.MarkRoomAsDeleted(rooms,reason));
		}
	}
}
