using Desktop.Common.Events;
using Domain;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RoomDialog.RDS
{
    using Desktop.Common.MainViews;
    using Languages;

    /// <summary>
    /// Adapts the room-template RDS view model to the dialog's tab interface, using the RFP caption
    /// and the RDS tab type. Save and load pass straight through, with load casting the room to
    /// RoomTemplate, while change detection also depends on the user's room rights.
    /// </summary>
    public class RoomTemplateRdsTabWrapper : TabWrapperBase<ShowRoomTemplateRdsTabViewModel>
    {
        private readonly IUserPermission currentUserPermission;


        public RoomTemplateRdsTabWrapper(ShowRoomTemplateRdsTabViewModel vm, IUserPermission currentUserPermission) : base(
            Language.GetLang("LANG_RFP"),
            RoomDialogTabType.RDS,
            vm)
        {
            this.currentUserPermission = currentUserPermission;
        }

        public override void Save()
        {
            InternalViewModel.Save();
        }

        public override bool HasChanges()
        {
            // Without rights to create a sheet (Limited or better), edits never count as changes,
            // so no save or prompt is triggered.
            if (!currentUserPermission.RoomRights.HasAtLeast(PermissionLevel.Limited))
            {
                return false;
            }

            return InternalViewModel.HasChanges();
        }

        protected override void OnLoad(AbstractRoom room)
        {
            // The cast throws InvalidCastException if any room other than a RoomTemplate is loaded
            // into this tab.
            InternalViewModel.Load((RoomTemplate) room);
        }
    }
}
