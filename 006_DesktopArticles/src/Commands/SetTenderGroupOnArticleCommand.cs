using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// The tender group button of an item's properties: the user picks one tender group entry and
    /// the button that ran the command receives it as its result.
    /// </summary>
    public class SetTenderGroupOnArticleCommand : DesktopCommand
    {
        private readonly ILegacyDialog legacyDialog;

        public SetTenderGroupOnArticleCommand(Mediator scope, ILegacyDialog legacyDialog) : base(scope)
        {
            this.legacyDialog = legacyDialog;
        }

        public override string Title => Language.GetLang("LANG_TENDER_GROUP");

        /// <summary>
        /// From a property button it always runs; otherwise at least one item must be selected.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return parameter is GuiElementButton || Scope.For<Article>().Selection.Get().Count >= 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            legacyDialog.SelectTenderGroupEntry(tenderGroup => AssignTenderGroup(parameter, tenderGroup));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        /// <summary>
        /// A cancelled pick (null) or a run without a button leaves everything as it was.
        /// </summary>
        private static void AssignTenderGroup(object parameter, TenderGroup tenderGroup)
        {
            if (parameter == null || tenderGroup == null)
            {
                return;
            }

            ((GuiElementButton)parameter).SetCommandResult(tenderGroup);
        }
    }
}
