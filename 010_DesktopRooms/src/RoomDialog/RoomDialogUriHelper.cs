using System.Text;
using Desktop.Common;
using Desktop.Common.Events;
using Desktop.Common.Uri;
using Desktop.Common.Views;

namespace Desktop.Rooms.RoomDialog
{
    /// <summary>
    /// Adds the open room dialog's selected tab to a room URI, so a link can restore that tab.
    /// </summary>
    internal class RoomDialogUriHelper : IRoomDialogUriHelper
    {
        private readonly IViewFinder viewFinder;

        public RoomDialogUriHelper(IViewFinder viewFinder)
        {
            this.viewFinder = viewFinder;
        }

        public void AppendRoomDialogStatusToUri(StringBuilder roomUri)
        {
            var roomDialogView = this.viewFinder.FindOpenDialogOfType<RoomDialogView>();

            // Leaves the URI unchanged when there is no dialog mediator or no open room dialog.
            if (DialogStatus.GetDialogMediator() == null || !roomDialogView.HasValue)
            {
                return;
            }

            var roomDialogVm = (RoomDialogViewModel)roomDialogView.Value.DataContext;
            roomUri.Append($"/{roomDialogVm.SelectedTab.TabType}");

            // Equipment tabs also need the list id to identify which equipment list is shown, for
            // example "/EquipmentList/42", as the room URI handlers read it.
            if (roomDialogVm.SelectedTab.TabType == RoomDialogTabType.EquipmentList)
            {
                // Assumes that an Equipment tab is always a RoomEquipmentListWrapper. The cast
                // throws otherwise.
                roomUri.Append($"/{((RoomEquipmentListWrapper)roomDialogVm.SelectedTab).EquipmentListId}");
            }
        }
    }
}
