/*
 * Shows the log dialog for an article. The command is enabled only when its parameter is exactly
 * an Article, but it opens the log for the first article in the scope's selection, not for the
 * parameter itself.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Articles.Commands
{
    public class NonGlobalSelectionShowArticleLogCommand : DesktopCommand
    {
        public static object VulcanWindowSource { get; set; }
        public NonGlobalSelectionShowArticleLogCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title => Language.GetLang("LANG_SHOW_LOG");

        protected override bool CanExecuteCore(object parameter)
        {
            // Comparing with GetType rejects null and also any subclass of Article.
            return parameter != null && parameter.GetType() == typeof(Article);
        }

        protected override void ExecuteCore(object parameter)
        {
            if (parameter == null)
                return;

            // With an empty selection, no dialog is shown.
            var article = Scope.For<Article>().Selection.Get().FirstOrDefault();
            
            if (article != null)
            {
                DialogRequest.ShowArticleLogDialog(article.Id);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
