using System.Collections.Generic;
using System.Linq;
using Desktop.Articles.ArticleDialog;
using Desktop.Articles.ViewModels;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Opens the item dialog on the selected sub item's item and lets it step through the sub items
    /// the sub list shows; the main selection stays as it is.
    /// </summary>
    public class OpenArticleForSubArticleCommand : DesktopCommand
    {
        private readonly IPerspectiveModule module;

        public OpenArticleForSubArticleCommand(Mediator scope, IPerspectiveModule module) : base(scope)
        {
            this.module = module;
            RefreshCanExecuteWhenSelectionChange<SubArticle>();
        }

        public override string Title => Language.GetLang("LANG_OPEN_ARTICLE");

        protected override bool CanExecuteCore(object parameter) => Scope.For<SubArticle>().Selection.Get().Any();

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override void ExecuteCore(object parameter)
        {
            var list = module.Views.GetIfShown(typeof(ArticleSubsListViewModel))?.ViewModel as ArticleSubsListViewModel;
            var articles = list?.Items.Select(i => i.Item?.Sub).Where(a => a != null).ToList();
            if (articles == null || !articles.Any())
                return;

            // The context menu makes this command itself, so the navigator comes from the container.
            Infrastructure.DI.Container.BypassIoC().Get<OpenArticleDialogNavigator>()
                .OpenItem(Scope.For<SubArticle>().Selection.Get().First().Sub, articles, DialogSelectionBehavior.None);
        }
    }
}
