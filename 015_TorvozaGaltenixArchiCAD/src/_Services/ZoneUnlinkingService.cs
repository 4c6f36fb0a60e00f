/*
 * Adapts the unlinking service to zones linked to rooms, where writing back to Galtenix is
 * expected. The room-update registry flag decides it when the user holds room write rights.
 */
using Torvoza.Galtenix.ArchiCAD.Classes;
using Desktop.Common.Registry;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
	public class ZoneUnlinkingService : UnlinkingService<AcZoneItem, Room>, IZoneUnlinkingService
	{
		public ZoneUnlinkingService(Mediator scope, IUserPermission currentUserPermission) : base(scope, currentUserPermission) 
		{ 

		}

		public override bool IsWriteToGaltenixExpected => true;public override bool UserHasGaltenixWriteAccess => CurrentUserPermission.RoomRights.HasWritePermission();
		protected override string ExternalItemName => "Zone";
		protected override Registry.IKey RegKeyUpdateDbItemFlag => Registry.Key.UpdateRoomWhenLink.WithPrefix("archicad-addon-");
	}
}
