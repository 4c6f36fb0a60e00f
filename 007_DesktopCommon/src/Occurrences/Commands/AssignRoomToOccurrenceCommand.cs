/*
 * Lets the user choose a room and an equipment list type for the one selected, saved occurrence.
 * Execution reloads the occurrence's article together with its responsibility. It then publishes a
 * room selection dialog request that carries that responsibility. The dialog's callback sets
 * RoomEquipmentType on the occurrence and reports the room back to the GUI button that invoked the
 * command.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Common.Occurrences.Commands
{
    public class AssignRoomToOccurrenceCommand : DesktopCommand
    {
        private readonly DbItemBuilder<Article> articleBuilder;
        private readonly IUserPermission permission;

        public AssignRoomToOccurrenceCommand(Mediator scope, DbItemBuilder<Article> articleBuilder, IUserPermission permission) : base(scope)
        {
            this.articleBuilder = articleBuilder;
            this.permission = permission;
            // CanExecute is refreshed on selection changes and on item edits, because both the
            // selection count and IsNew decide enablement.
            RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
            RefreshCanExecuteWhenItemChange<Domain.Occurrence>();
        }

        public override string Title => Language.GetLang("LANG_CHOOSE_ROOM");

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled only when exactly one occurrence is selected and it is already saved. Two
            // selected items, or one new item, disable the command.
            return Scope.For<Domain.Occurrence>().Selection.Get().Count == 1 && Scope.For<Domain.Occurrence>().Selection.Get().Any(x => x.IsNew == false);
        }

        protected override void ExecuteCore(object parameter)
        {
            var occurrence = Scope.For<Domain.Occurrence>().Selection.Get().First();

            // The reload includes Responsibility so that the responsibility read below is
            // populated.
            articleBuilder.Including(a => a.Responsibility)
                          .Reload(occurrence.Article);

            // The list is empty when the occurrence has no article or the article has no
            // responsibility. Otherwise it holds exactly one element.
            var responsibilities = new List<Responsibility>();
            if (occurrence.Article != null && occurrence.Article.Responsibility != null)
            {
                responsibilities.Add(occurrence.Article.Responsibility);
            }

            // The dialog opens with no preselected equipment list type or room and uses the
            // command title as its caption. The lambda captures the occurrence selected at
            // execution time, so the callback updates that same item.
            GlobalMessenger.Publish(new RequestSelectSingleRoomDialog((room, equipmentListType) => { AssignRoom(parameter, room, equipmentListType, occurrence); }, responsibilities, Maybe<EquipmentListType>.Nothing, Maybe<Room>.Nothing, Title));
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new Desktop.Common.Commands.StaticPermissionChecks
                   {
                       new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(permission)
                   };
        }

        /// <summary>
        /// This is the dialog callback. It replaces RoomEquipmentType with the chosen pair, then
        /// hands the room to the invoking button. If parameter is not a GuiElementButton the cast
        /// throws.
        /// </summary>
        private static void AssignRoom(object parameter, Room selectedRoom, EquipmentListType selectedEquipmentListType, Domain.Occurrence selectedOccurrence)
        {
            selectedOccurrence.RoomEquipmentType = new RoomEquipmentType(selectedRoom, selectedEquipmentListType);
            ((GuiElementButton)parameter).SetCommandResult(selectedRoom);
        }
    }
}
