using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// The button of a sub item category in an item's properties: the user picks an item (sub items
    /// included) and the button that ran the command receives it as the category's sub item.
    /// </summary>
    public class SetSubArticleCommand : DesktopCommand
    {
        private readonly ILegacyDialog legacyDialog;

        public SetSubArticleCommand(Mediator scope, ILegacyDialog legacyDialog) : base(scope)
        {
            this.legacyDialog = legacyDialog;
        }

        public override string Title => string.Empty;

        /// <summary>
        /// From a property button it always runs; otherwise at least one item must be selected.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return parameter is GuiElementButton || Scope.For<Article>().Selection.Get().Count >= 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            legacyDialog.SelectSingleArticleWithSubArticles(article => AssignSubArticle(parameter, article));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        /// <summary>
        /// A cancelled pick (null) or a run without a button leaves everything as it was.
        /// </summary>
        private static void AssignSubArticle(object parameter, Article articleAsSub)
        {
            if (parameter == null || articleAsSub == null)
            {
                return;
            }

            ((GuiElementButton)parameter).SetCommandResult(articleAsSub);
        }
    }
}
