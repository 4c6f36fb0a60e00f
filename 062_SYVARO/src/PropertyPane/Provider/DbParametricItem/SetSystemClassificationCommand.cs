/*
 * Command that opens a single-choice classification dialog for one classification type and passes
 * the chosen entry back to the button that started it. It can always execute and requires no
 * minimum permissions.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Language;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    public class SetSystemClassificationCommand : MidafenCommand {
        private readonly ClassificationType classificationType;
        public SetSystemClassificationCommand(Mediator scope, ClassificationType classificationType) : base(scope) {
            this.classificationType = classificationType;
        }

        public override string Title => Language.GetLang("LANG_CLASSIFICATION");

        public override bool CanExecute(object parameter) {
            return true;
        }

        public override void Execute(object parameter) {
            // The dialog's callback gets the picked entry, and the command parameter is captured
            // so that the result goes back to the button that started it.
            Dialogs.ClassificationSingle(Scope.Views.DialogOwner, classificationType,
                classification => AssignClassification(parameter, classification));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<IStaticPermissionCheck>();
        }

        private static void AssignClassification(object parameter, ClassificationEntry classification) {
            // Nothing is written when no button was passed or no entry came back. A non-null
            // parameter must be a GuiElementButton, because it is cast directly.
            if (parameter == null || classification == null) {
                return;
            }

            ((GuiElementButton)parameter).SetCommandResult(classification);
        }
    }
}
