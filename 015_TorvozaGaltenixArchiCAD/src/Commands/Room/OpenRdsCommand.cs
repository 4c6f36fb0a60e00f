/*
 * Opens the RDS view of the single selected room in the galteNix client. Execution runs inside
 * DotNetDispatcher.ExecuteSafely and reads the ArchiCAD selection through the mediator. It takes
 * the room id, checks that a project is open, checks the user's room rights and looks the room up
 * through RoomBuilder. Only after these checks does it call GaltenixWcfApplication with the room
 * route, and each failed check throws a GaltenixException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Languages;
using Infrastructure.Extensions;
using Integration.Concepts;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Domain.DynGui;
using Desktop.Common.Uri;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    using Language = Languages.Language;
    public class OpenRdsCommand : DesktopCommand
    {
        private readonly IRoomConfigProvider roomConfigProvider;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public override string Title { get; } = Language.GetLang("LANG_OPEN_RDS_IN_GALTENIX");

        public OpenRdsCommand(Mediator scope, IRoomConfigProvider roomConfigProvider, HasAtLeastReadRoomPermission hasAtLeastReadRoomPermission) : base(scope)
        {
            this.roomConfigProvider = roomConfigProvider;
            // The read-permission check is wrapped in a list once, so GetMinimumPermissions
            // returns the same instance on every call.
            minimumPermissions = hasAtLeastReadRoomPermission.InNewList();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return minimumPermissions;
        }

        protected override void ExecuteCore(object parameter)
        {
            string exception;
            DotNetDispatcher.ExecuteSafely(() =>
            {
                var currentExternalSelection = Scope.For<ExternalSelection>().Selection.Get();
                // With no selection or more than one selected item the command ends silently. With
                // exactly one item, Single below cannot throw.
                if (currentExternalSelection.IsNullOrEmpty() || currentExternalSelection.Count > 1)
                {
                    return;
                }

                // The selected item must be a Room; anything else fails the cast.
                int id = ((AbstractRoom)(Domain.Room)currentExternalSelection.Single().Item.GaltenixItem).Id;

                if (ProjectBase.CurrentInstance == null)
                {
                    throw new GaltenixException("Connection to a database should be etablished before trying to see RDS in galteNix from ArchiCAD.");
                }

                if (ProjectBase.CurrentInstance.CurrentUser.RoomRights > PermissionLevel.Read)
                {
                    throw new GaltenixException("You don't have a necessary permission to see room information.");
                }

                // The room is looked up by id with every attribute of the current room config, and
                // a null result stops the command before the client is contacted.
                if (ProjectBase.CurrentInstance.RoomBuilder.GetItem(id, roomConfigProvider.GetCurrentConfig().AllGaltenixDbAttributes) == null)
                {
                    throw new GaltenixException("Selected zone is not linked. Make sure that selected zone is linked before trying to open RDS.");
                }
                
                // The first argument is the failure callback: it throws AddOnException with the
                // text it receives, or with a fallback message when that text is null. The route
                // template is passed together with id for its {0} placeholder.
                GaltenixWcfApplication.Call(
                   s => { throw new AddOnException(s ?? "galteNix is not responding. Try to restart it."); },
                   ProjectBase.CurrentInstance, "rooms/room/id/{0}/RDS", id);
            }, out exception);
        }
    }
}
