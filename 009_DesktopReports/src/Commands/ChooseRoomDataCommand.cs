/*
 * Asks for a room data key/value pair by publishing a RequestRoomDataDialog on the global
 * messenger, and stores the answer on the button as a "ChooseRFPSpesefication" value. It keeps no
 * pre-selection, so GetCurrentButtonValue always returns an empty sequence.
 */
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Reports.ButtonValues;
using Desktop.Common.DynGui.GuiElements;
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomDataCommand : DialogCommandBase<object>
    {
        private readonly ButtonValueFactory buttonValueFactory;

        public ChooseRoomDataCommand(ButtonValueFactory buttonValueFactory)
        {
            this.buttonValueFactory = buttonValueFactory;
        }

        public override void Execute(object parameter)
        {
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            var roomGroupFilter = new RequestRoomDataDialog();
            // DialogResult is read straight after Publish, so a handler must fill it before
            // Publish returns. If it is still null, the button is left unchanged.
            Messenger.GlobalMessenger.Publish(roomGroupFilter);

            if (roomGroupFilter.DialogResult == null)
            {
                return;
            }

            var key = roomGroupFilter.DialogResult.Item1;
            var value = roomGroupFilter.DialogResult.Item2;

            // Ampersands in the key are escaped, so "A&B" becomes "A%26B". The value is passed
            // through unchanged.
            key = key.Replace("&", "%26");

            IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseRFPSpesefication", key, value);
            button.SetCommandResult(buttonValue);
        }

        protected override IEnumerable<object> GetCurrentButtonValue(GuiElementButton button)
        {
            return Enumerable.Empty<object>();
        }
    }
}
