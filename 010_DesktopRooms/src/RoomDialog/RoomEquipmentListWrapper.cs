/*
 * Wraps one room equipment list as a dialog tab, headed by the list type's name and exposing its
 * Id through IEquipmentListTab. Load passes the room cast to Room with reload false. Selection
 * activates and deselection deactivates the view model, and Save and HasChanges delegate to it.
 */
using Desktop.Common.Events;
using Desktop.Rooms.EquipmentList.Rooms;
using Domain;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomEquipmentListWrapper : TabWrapperBase<CreateOrShowEquipmentListViewModel>, IEquipmentListTab
    {
        public RoomEquipmentListWrapper(EquipmentListType equipmentListType, CreateOrShowEquipmentListViewModel viewModel)
            : base(equipmentListType.Name, RoomDialogTabType.EquipmentList, viewModel)
        {
            EquipmentListType = equipmentListType;
            EquipmentListId = equipmentListType.Id;
        }

        public EquipmentListType EquipmentListType { get; }
        
        public int EquipmentListId { get; }

        public override void Save()
        {
            InternalViewModel.Save();
        }

        public override bool HasChanges()
        {
            return InternalViewModel.HasChanges();
        }

        protected override void OnLoad(AbstractRoom room)
        {
            // Expects a Room; any other AbstractRoom makes the cast throw.
            InternalViewModel.Load((Room) room, reload: false);
        }

        protected override void OnUnload()
        {
            InternalViewModel.Unload();
        }

        protected override void OnDeselect()
        {
            InternalViewModel.Deactivate();
        }

        protected override void OnSelect()
        {
            InternalViewModel.Activate();
        }
    }
}
