/*
 * Asks the user for article fields and values through a RequestArticleDataDialog published on the
 * global messenger. It turns the answer into a button value under the key
 * "ChooseArticleSpesefication".
 */
using System;
using System.Collections.Generic;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Events;
using Desktop.Reports.ButtonValues;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.Commands
{
    public class ChooseArticleDataCommand : DialogCommandBase<object>
    {
        private readonly ButtonValueFactory buttonValueFactory;

        public ChooseArticleDataCommand(ButtonValueFactory buttonValueFactory)
        {
            this.buttonValueFactory = buttonValueFactory;
        }

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

            var editDialog = new RequestArticleDataDialog();
            Messenger.GlobalMessenger.Publish(editDialog);

            // DialogResult is read right after Publish returns. If it is still null, the command
            // ends and the button keeps its old value.
            if (editDialog.DialogResult == null)
            {
                return;
            }

            string articleFields = editDialog.DialogResult.Item1;
            string articleValues = editDialog.DialogResult.Item2;
            // Only the field string has its ampersands percent-encoded, so "Size&Colour" becomes
            // "Size%26Colour" while the values string passes through unchanged.
            articleFields = articleFields.Replace("&", "%26");
            var buttonValue = buttonValueFactory.GetButtonValue("ChooseArticleSpesefication", articleFields, articleValues);
            button.SetCommandResult(buttonValue);
        }

        /// <summary>
        /// This command has no preselection to restore, and calling this method throws
        /// NotSupportedException.
        /// </summary>
        protected override IEnumerable<object> GetCurrentButtonValue(GuiElementButton button)
        {
            throw new NotSupportedException();
        }
    }
}
