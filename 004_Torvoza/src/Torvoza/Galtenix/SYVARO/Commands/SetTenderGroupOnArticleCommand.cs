/*
 * Lets the user pick one tender group in a dialog and hands the choice back as the result of the
 * GUI button that triggered the command. The command can run whenever the trigger is a button or
 * at least one article is selected, and it requires no minimum permissions.
 */
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Language;
using Domain;

namespace Torvoza.Galtenix.SYVARO.Commands
{
    public class SetTenderGroupOnArticleCommand : MidafenCommand
    {
        public SetTenderGroupOnArticleCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.Language.GetLang("LANG_TENDER_GROUP"); }
        }

        public override void Execute(object parameter)
        {
            // The dialog receives a callback, and the chosen group reaches the button only through
            // AssignTenderGroup.
            global::SYVARO.Dialogs.TenderGroupSingle(Scope.Views.DialogOwner, tenderGroup => AssignTenderGroup(parameter, tenderGroup));
        }

        public override bool CanExecute(object parameter)
        {
            if (parameter is GuiElementButton)
            {
                return true;
            }
            return Scope.For<Article>().Selection.Get().Count >= 1;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private void AssignTenderGroup(object parameter, TenderGroup tenderGroup)
        {
            // A null parameter or a null group leaves the button unchanged. A non-null parameter
            // must be a GuiElementButton, or the cast below throws.
            if (parameter == null ||
                tenderGroup == null)
            {
                return;
            }

            ((GuiElementButton)parameter).SetCommandResult(tenderGroup);
        }
    }
}
