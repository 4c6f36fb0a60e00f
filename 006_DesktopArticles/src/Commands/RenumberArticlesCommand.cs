/*
 * Lets an admin renumber every article of one stored article level. The command is enabled by the
 * scope's ArticleLevel selection and asks for confirmation with the level's number and name. Only
 * when the service reports success does it publish a global event that makes the article lists
 * reload.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;
using static Frontend.Infrastructure.Notification.Messenger;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Renumbers the articles of the selected article level (the database's renumber_articles
    /// through ArticleLevelService) after the user confirms; the article lists then reload.
    /// The article level tree's context menu offers it to admins.
    /// </summary>
    public class RenumberArticlesCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ArticleLevelService articleLevelService;
        private readonly IMessageBoxService messageBoxService;

        public RenumberArticlesCommand(Mediator scope, IUserPermission userPermission, ArticleLevelService articleLevelService, IMessageBoxService messageBoxService)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.articleLevelService = articleLevelService;
            this.messageBoxService = messageBoxService;
            // Re-checks CanExecuteCore on every ArticleLevel selection change, so the menu entry
            // follows the currently selected level.
            RefreshCanExecuteWhenSelectionChange<ArticleLevel>();
        }

        public override string Title => Language.GetLang("LANG_RENUMBER_ARTICLES");

        protected override bool CanExecuteCore(object parameter)
        {
            var levels = Scope.For<ArticleLevel>().Selection.Get();
            // Example: two selected levels, or one level whose IsNew is true, give false; only a
            // single non-null level that is not new enables the command.
            return levels.Count == 1 && levels[0] != null && !levels[0].IsNew;
        }

        protected override void ExecuteCore(object parameter)
        {
            // First() relies on CanExecuteCore having required exactly one selected level.
            var level = Scope.For<ArticleLevel>().Selection.Get().First();
            if (!messageBoxService.Confirm(Language.GetLang("LANG_RENUMBER_ARTICLES"), level.NumberAndName))
            {
                return;
            }

            // A false result publishes nothing, so the lists are not reloaded.
            if (articleLevelService.RenumberArticles(level))
            {
                GlobalMessenger.Publish(new RefreshArticlesEvent());
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // The admin role is the only static requirement; CanExecuteCore adds the selection
            // rule on top.
            return new List<IStaticPermissionCheck> { new HasAdminRole(userPermission) };
        }
    }
}
