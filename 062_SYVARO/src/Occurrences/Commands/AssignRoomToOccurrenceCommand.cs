/*
 * Lets the user pick a room and an equipment list type for one saved occurrence, then stores that
 * pair on it. Execute reloads the occurrence's article together with its responsibility. It passes
 * that responsibility to the room dialog as the preselected filter. The dialog's callback writes
 * the new room/type pair onto the occurrence and hands the chosen room back to the button that ran
 * the command.
 */
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.EquipmentLists;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Rooms.Dialog;

namespace SYVARO.Occurrences.Commands
{
    public class AssignRoomToOccurrenceCommand : MidafenCommand
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public AssignRoomToOccurrenceCommand(Mediator scope, ISqlExecuter executer, IProject project)
            : base(scope)
        {
            this.executer = executer;
            this.project = project;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_CHOOSE_ROOM"); }
        }

        public override bool CanExecute(object parameter)
        {
            // Exactly one selected occurrence is required, because Execute reads only the first
            // one.
            if (Scope.For<Occurrence>().Selection.Get().Count != 1)
            {
                return false;
            }

            // With a single item, Any is true only when that occurrence is not new.
            return Scope.For<Occurrence>().Selection.Get().Any(x => !x.IsNew);
        }

        public override void Execute(object parameter)
        {
            var occurrence = Scope.For<Occurrence>().Selection.Get().First();

            // The article is reloaded with its Responsibility so that the null checks below see
            // current data.
            new DbItemMapperBuilder<Article>().Including(a => a.Responsibility).Reload(occurrence.Article);

            var selectedResponsibilities = new List<Responsibility>();
            if (occurrence.Article != null && occurrence.Article.Responsibility != null)
            {
                selectedResponsibilities.Add(occurrence.Article.Responsibility);
            }

            // The lambda captures the occurrence and parameter. AssignRoom runs only when the
            // dialog calls back, not when Execute returns.
            CommonDialogs.RoomSingleWithEquipmentListType(Scope.Views.DialogOwner, (Room room, EquipmentListType equipmentListType) => AssignRoom(parameter, room, equipmentListType, occurrence), true, executer, project, selectedResponsibilities);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private static void AssignRoom(object parameter, Room selectedRoom, EquipmentListType selectedEquipmentListType, Occurrence selectedOccurrence)
        {
            selectedOccurrence.RoomEquipmentType = new RoomEquipmentType(selectedRoom, selectedEquipmentListType);
            ((GuiElementButton)parameter).SetCommandResult(selectedRoom);
        }
    }
}
