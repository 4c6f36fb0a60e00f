namespace SYVARO.Commands.Articles
{
    using Desktop.Common.Commands;
    using Desktop.Common.DynGui.GuiElements;
    using Desktop.Common.Notification;
    using Domain;
    using Torvoza.Galtenix.Language;
    using System.Collections.Generic;

    /// <summary>
    /// TOnItem is only used to check the selection when the command is not invoked from a button.
    /// </summary>
    public class SetArticleClassificationCommand<TOnItem>
        : MidafenCommand
    {
        private readonly ClassificationType classificationType;

        public SetArticleClassificationCommand(
            Mediator scope,
            ClassificationType classificationType)
            : base(scope)
        {
            this.classificationType = classificationType;
        }

        public override string Title => Language.GetLang("LANG_CLASSIFICATION");

        public override bool CanExecute(object parameter)
        {
            // From a button the command is always enabled, whatever is selected.
            if(parameter is GuiElementButton)
            {
                return true;
            }
            return Scope.For<TOnItem>().Selection.Get().Count >= 1;
        }

        public override void Execute(object parameter)
        {
            // The callback runs once the dialog delivers a choice; the parameter is captured so
            // the result reaches the button that started it.
            // The legacy dialog service hands the dialog the project's services (the static form
            // needs them all).
            Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.ILegacyDialog>().ClassificationSingle(classificationType, (classification => {
                this.AssignClassification(parameter, classification);
            }));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private void AssignClassification(object parameter, ClassificationEntry classification)
        {
            // A null classification means no choice was made, and the button is left as it was.
            if(parameter == null || classification == null)
            {
                return;
            }
            ((GuiElementButton)parameter).SetCommandResult(classification);
        }
    }
}
