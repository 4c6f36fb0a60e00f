/*
 * Lets a report button hold the columns of a room list. Execute shows the room-list column dialog
 * preselected with the button's current fields, renders the chosen fields into a room-list
 * template string, and stores both on the button under the "SelectRoomListColumns" key. An empty
 * selection and an empty rendered template are handled the same way: both store an empty field
 * list with a null template.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Desktop.Common.CommonDialogs;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Domain.Services.XslWriters;
using Infrastructure.Extensions;

#endregion

namespace Desktop.Reports.Commands
{
    public class ChooseRoomListColumnsCommand : DialogCommandBase<IReportField>
    {
        private readonly ICommonRoomDialogs commonRoomDialogs;
        private readonly ButtonValueFactory buttonValueFactory;

        public ChooseRoomListColumnsCommand(
            ICommonRoomDialogs commonRoomDialogs,
            ButtonValueFactory buttonValueFactory)
        {
            this.commonRoomDialogs = commonRoomDialogs;
            this.buttonValueFactory = buttonValueFactory;
        }

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;

            if (button == null)
            {
                return;
            }

            // ToList materialises the dialog result once, so Count and the later uses all see the
            // same selection.
            List<IReportField> reportFields =
                this.commonRoomDialogs.SelectRoomListColumns(this.GetCurrentButtonValue(button)).ToList();

            if (reportFields.Count == 0)
            {
                IButtonValue noSelectionValue = this.buttonValueFactory.GetButtonValue(
                    "SelectRoomListColumns",
                    Enumerable.Empty<IReportField>(),
                    null);
                button.SetCommandResult(noSelectionValue);
                return;
            }

            // The fields are wrapped in a RoomListFragment because that is what
            // WriteRoomListTemplates takes.
            var roomListFragment = new RoomListFragment { RoomFields = reportFields };
            string value = new ReportTemplateWriter().WriteRoomListTemplates(roomListFragment);

            // A selection that renders to no template is treated like no selection, so this method
            // never stores fields without a non-empty template.
            if (value.IsNullOrEmpty())
            {
                IButtonValue noSelectionValue = this.buttonValueFactory.GetButtonValue(
                    "SelectRoomListColumns",
                    Enumerable.Empty<IReportField>(),
                    null);
                button.SetCommandResult(noSelectionValue);
                return;
            }

            IButtonValue selectedColumnsValue = this.buttonValueFactory.GetButtonValue(
                "SelectRoomListColumns",
                reportFields,
                value);
            button.SetCommandResult(selectedColumnsValue);
        }

        protected override IEnumerable<IReportField> GetCurrentButtonValue(GuiElementButton button)
        {
            var roomListColumnsButtonValue = button.Value as RoomListColumnsButtonValue;
            // Only a RoomListColumnsButtonValue that carries fields counts as a preselection; any
            // other value starts the dialog empty.
            if (roomListColumnsButtonValue != null && roomListColumnsButtonValue.ReportFields != null)
            {
                return roomListColumnsButtonValue.ReportFields;
            }

            return Enumerable.Empty<IReportField>();
        }
    }
}
