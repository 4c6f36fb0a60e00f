/*
 * Opens the editor for the view filter of the selected room group type and passes an edited filter
 * back to the filter manager. The command is available only while the current mode is GroupType.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.CommonDialogs;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class EditRoomGroupTypeRdsViewFilterCommand : RoomGroupGenericCommandBase
    {
        public override string Title
        {
            get { return Language.GetLang("LANG_RFP_FIELDS_ZONE_TYPE"); }
        }

        private readonly ICommonRoomDialogs roomDialogs;
        private readonly IRoomGroupRdsViewFilterManager viewFilterManager;
        private readonly IUserPermission userPermission;

        public EditRoomGroupTypeRdsViewFilterCommand(Mediator scope, IUserPermission userPermission, ICommonRoomDialogs roomDialogs, IRoomGroupRdsViewFilterManager viewFilterManager)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.roomDialogs = roomDialogs;
            this.viewFilterManager = viewFilterManager;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var mode = GetCurrentMode();

            // Raises a change notification for Title on every availability check, so bound
            // captions re-read the localized title.
            OnPropertyChanged("Title");

            // Enabled only in GroupType mode; any other mode disables the command.
            return mode == Mode.GroupType;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The mode is checked again here, so a call made outside GroupType mode does nothing.
            if (GetCurrentMode() != Mode.GroupType) return;

            var selectedGroupType = Scope.For<RoomGroupType>().Selection.Get().FirstOrDefault();
            // No selected group type, or no filter for it below, ends the command without a
            // message.
            if (selectedGroupType == null) return;

            var viewFilter = viewFilterManager.GetViewFilterForGroupType(selectedGroupType);
            if (viewFilter == null) return;

            var editedViewFilter = roomDialogs.EditRoomGroupTypeRdsViewFilter(Language.GetLang("LANG_EDIT_VIEW_FILTER"), viewFilter);

            // A null result from the dialog leaves the manager untouched; only a returned filter
            // is passed on.
            if (editedViewFilter != null) viewFilterManager.OnViewFilterChanged(editedViewFilter);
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
