/*
 * Opens the dialog for importing room images through a dialog request; the base class publishes a
 * room refresh event after execution. Write permission on rooms is required.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class RoomImportImagesCommand : RoomImportExportCommandBase
    {
        private readonly IUserPermission userPermission;

        public RoomImportImagesCommand(Mediator scope, IUserPermission userPermission)
            : base(scope)
        {
            this.userPermission = userPermission;
        }

        /// <summary>
        /// The title is looked up once at construction, not on each access.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_IMPORT_ROOM_IMAGES");

        protected override void ExecuteCore(object parameter)
        {
            // Only requests the dialog; no images are imported in this method.
            DialogRequest.Show<RequestImportRoomImageDialog>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(userPermission)
            };
        }
    }
}
