/*
 * Asks a running ArchiCAD instance, through the WCF client, to select the first selected room by
 * its id. The command is enabled only when the Room selection is non-empty, no selected room is
 * new and the client reports a running CAD instance. It needs no minimum permissions.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Wcf;
using Frontend.Infrastructure.Notification;
using Domain;

namespace Desktop.Rooms.Commands
{
    public class ShowRoomInArchiCADCommand : DesktopCommand
    {
        private readonly IDbToArchiCadWcfClient wcfClient;

        public override string Title { get; } = Languages.Language.GetLang("LANG_SHOW_IN_ARCHICAD");

        public ShowRoomInArchiCADCommand(
           Mediator scope,
           IDbToArchiCadWcfClient wcfClient)
            : base(scope)
        {
            this.wcfClient = wcfClient;

            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        public bool IsConnectedToArchiCAD
        {
            get
            {
                return wcfClient.CadInstanceIsRunning();
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var rooms = Scope.For<Room>().Selection.Get();

            // The CAD connection is queried only after the selection check passes. An empty
            // selection, or one containing a new room, returns false without calling the client.
            if (rooms.Any() && rooms.All(r => !r.IsNew))
            {
                return IsConnectedToArchiCAD;
            }

            return false;
        }

        protected override void ExecuteCore(object parameter)
        {
            // FirstOrDefault plus the null check let an empty selection end the command without
            // any call to ArchiCAD.
            var room = Scope.For<Room>().Selection.Get().FirstOrDefault();

            if (room != null)
            {
                wcfClient.SelectRoomById(room.Id); 
            }
        }
    }
}
