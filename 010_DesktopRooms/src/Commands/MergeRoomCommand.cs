/*
 * Merges the occurrences of one room into another room chosen in a dialog. Availability needs
 * exactly one non-deleted room in the selection. Execution takes that room as the source and asks
 * for a single target room. Inside the Edit action on the target it then compares the two rooms'
 * occurrences, shows a merge preview and hands the chosen candidates to the merge service.
 */
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.CommonDialogs;
using Desktop.Rooms.Dialogs.MergeRooms;
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class MergeRoomCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IMergeOccurrencesService mergeOccurrencesService;
        private readonly ICompareOccurrencesService compareOccurrencesService;
        private readonly ICommonRoomDialogs roomDialogService;
        private readonly IMergeRoomsDialog mergeRoomsDialog;

        public MergeRoomCommand(Mediator scope, IUserPermission userPermission, IMergeOccurrencesService mergeOccurrencesService, ICompareOccurrencesService compareOccurrencesService, ICommonRoomDialogs roomDialogService, IMergeRoomsDialog mergeRoomsDialog)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.mergeOccurrencesService = mergeOccurrencesService;
            this.compareOccurrencesService = compareOccurrencesService;
            this.roomDialogService = roomDialogService;
            this.mergeRoomsDialog = mergeRoomsDialog;

            // Availability is re-evaluated on both room selection changes and focus changes.
            RefreshCanExecuteWhenSelectionChange<Room>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_MERGE_ROOM"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Deleted rooms are not counted: one live room and two deleted rooms enables the
            // command, while two live rooms does not.
            return Scope.For<Room>().Selection.Get().Count(r => !r.Deleted) == 1;
        }

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // Deleted rooms in the selection are passed over, as CanExecuteCore does not count them.
            var source = Scope.For<Room>().Selection.Get().Single(r => !r.Deleted);

            // The dialog options carry no equipment list type and the source room; a null result
            // means no target was chosen, and nothing is merged.
            var target = roomDialogService.SelectSingleRoom(new SelectRoomDialogOptions(Maybe<EquipmentListType>.Nothing,
                                                                                        Maybe.AThing(source),
                                                                                        Language.GetLang("LANG_MERGE_ROOM")));
            if (target != null) MergeRoom(source, target);
        }

        private void MergeRoom(Room source, Room target)
        {
            // The target is edited through the room Edit action, and the delegate's return value
            // reports to that action whether the merge went through.
            Scope.For<Room>().Edit.Execute(new[] { target }, room =>
            {
                var comparisonResults = this.compareOccurrencesService.CompareRoomOccurrences(source, room);

                // The preview receives both rooms and the comparison results and returns the
                // candidates to merge; a null or empty result ends the edit with false.
                var mergeCandidates = this.mergeRoomsDialog.ShowMergePreview(source, target, comparisonResults).AsList();

                if (mergeCandidates.IsNullOrEmpty()) return false;

                // Candidates are merged onto the target's Id; a false result from the service ends
                // the edit with false.
                var result = mergeOccurrencesService.MergeOccurrences(mergeCandidates, target.Id);

                if (!result) return false;

                // After a successful merge, the source room is also run through an Edit action
                // whose delegate only returns true.
                Scope.For<Room>().Edit.Execute(new[] { source}, unused =>
                {
                    return true;
                });
                return true;
            });
        }
    }
}
