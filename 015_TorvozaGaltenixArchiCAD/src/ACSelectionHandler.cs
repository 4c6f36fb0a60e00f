/*
 * Forwards ArchiCAD's zone and object selection changes to the shared selection state objects,
 * which are resolved from the container on first use. The constructor subscribes to login changes,
 * which refresh both selections, and to ForceRefreshContentPaneEvent, which resets them. Selection
 * notifications are ignored while no project is current. Each notification runs through
 * DotNetDispatcher.ExecuteSafely, whose result and error message go back to the caller.
 */
using System;
using System.Collections.Generic;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD
{
    public class ACSelectionHandler : IACSelectionHandler
    {
        private readonly Lazy<IAmZoneSelectionState> zoneSelectionState = new Lazy<IAmZoneSelectionState>(() => Container.Instance.Get<IAmZoneSelectionState>());
        private readonly Lazy<IAmObjectSelectionState> objectSelectionState = new Lazy<IAmObjectSelectionState>(() => Container.Instance.Get<IAmObjectSelectionState>());

        public ACSelectionHandler()
        {
            Container.Instance.Get<ILoginProvider>().LoginChanged += (sender, args) =>
            {
                zoneSelectionState.Value.UpdateZoneSelectionOnLogin();
                objectSelectionState.Value.UpdateObjectSelectionOnLogin();
            };

            Container.Instance.Get<IMessenger>().SubscribeTo<ForceRefreshContentPaneEvent>(ForceRefreshSelection);
        }

        public bool NotifyZoneSelectionChange(IList<string> zoneGuids, out string errMsg)
            => DotNetDispatcher.ExecuteSafely(() =>
            {
                if (ProjectBase.CurrentInstance == null)
                    return;

                // The zone update runs only when the user's RoomRights compare at or below
                // PermissionLevel.Read; otherwise the notification returns without touching state.
                if (ProjectBase.CurrentInstance.CurrentUser.RoomRights > PermissionLevel.Read)
                    return;

                zoneSelectionState.Value.UpdateZoneSelection(zoneGuids);
            }, out errMsg);

        public bool NotifyObjectSelectionChange(IList<string> objectGuids, out string errMsg)
            => DotNetDispatcher.ExecuteSafely(() =>
            {
                if (ProjectBase.CurrentInstance == null)
                    return;

                // Objects use the same gate, but check EquipmentRights instead of RoomRights.
                if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > PermissionLevel.Read)
                    return;

                objectSelectionState.Value.UpdateObjectSelection(objectGuids);
            }, out errMsg);

        private void ForceRefreshSelection(ForceRefreshContentPaneEvent unused)
            //Doesn't need to call back to archicad
            => DotNetDispatcher.ExecuteSafely(() =>
            {
                // Both states are reset, objects first, and any error message is discarded.
                objectSelectionState.Value.Reset();
                zoneSelectionState.Value.Reset();
            }, out _);
    }
}
