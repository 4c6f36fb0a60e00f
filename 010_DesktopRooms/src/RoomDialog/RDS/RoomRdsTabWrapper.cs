using Desktop.Common.Events;
using Domain;
using Languages;

namespace Desktop.Rooms.RoomDialog.RDS
{
    /// <summary>
    /// The room dialog's data-sheet tab: the create view while the room has no sheet, else the
    /// sheet.
    /// </summary>
    public class RoomRdsTabWrapper : TabWrapperBase<CreateOrShowRoomRdsTabViewModel>
    {
        public RoomRdsTabWrapper(CreateOrShowRoomRdsTabViewModel vm)
            : base(Language.GetLang("LANG_RFP"), RoomDialogTabType.RDS, vm)
        {
        }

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
            // This wrapper expects a Room; any other room type throws an invalid cast.
            InternalViewModel.Load((Room)room);
        }
    }
}
