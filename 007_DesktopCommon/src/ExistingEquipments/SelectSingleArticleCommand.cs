/*
 * Opens an article chooser and passes the chosen article back to the GUI button that triggered the
 * command. ExecuteCore stores the button in a field, and the dialog's callback writes the result
 * through that field. No permission checks are needed, and the dialog service is created lazily on
 * first execution.
 */
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Desktop.Common.DynGui.GuiElements;
using Frontend.Infrastructure.Notification;
using Languages;
using System.Collections.Generic;

namespace Desktop.Common.ExistingEquipments
{
    public class SelectSingleArticleCommand : DesktopCommand
    {
        private readonly System.Lazy<ICommonArticleDialogs> articleDialogs;
        private GuiElementButton currentParameter;

        public SelectSingleArticleCommand(Mediator scope, System.Lazy<ICommonArticleDialogs> articleDialogs) : base(scope)
        {
            this.articleDialogs = articleDialogs;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_SELECT_ARTICLES"); }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The parameter must be a GuiElementButton, or the cast throws. The field is
            // overwritten on each execution, so the callback answers the most recent button.
            this.currentParameter = (GuiElementButton)parameter;
            this.articleDialogs.Value.SelectSingleArticleWithLimitedPermission(this.Callback);
        }

        private void Callback(Domain.Article article)
        {
            this.currentParameter.SetCommandResult(article);
        }
    }
}
