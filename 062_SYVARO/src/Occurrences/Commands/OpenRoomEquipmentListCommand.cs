/*
 * Opens the equipment list for the room and equipment list type of one selected occurrence, using
 * a callback supplied by whoever creates the command. The room id is passed first and the type id
 * second.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYVARO.Occurrences.Commands
{
    public class OpenRoomEquipmentListCommand : MidafenCommand
    {
        private readonly Action<int, int> openEquipmentListAction;

        public OpenRoomEquipmentListCommand(Mediator scope, Action<int, int> openEquipmentListAction) : base(scope)
        {
            this.openEquipmentListAction = openEquipmentListAction;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_OPEN_EQUIPMENT_LIST"); }
        }

        public override bool CanExecute(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return false;
            }

            var selection = Scope.For<Occurrence>().Selection.Get();
            // A zero id counts as not assigned. For example, RoomId 12 with EquipmentListTypeId 0
            // disables the command.
            return selection.Count == 1 && selection.First().RoomId != 0 && selection.First().EquipmentListTypeId != 0;
        }

        public override void Execute(object parameter)
        {
            var occurrence = Scope.For<Occurrence>().Selection.Get().First();
            // The callback gets the room id first and the equipment list type id second.
            openEquipmentListAction.Invoke(occurrence.RoomId, occurrence.EquipmentListTypeId);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
