using System;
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
    /// Opens the item dialog on the first selected item and lets it step through the items the item
    /// list shows; the main selection follows. Nothing opens while the item list isn't shown.
    /// </summary>
    public class OpenArticleCommand : DesktopCommand
    {
        private readonly IPerspectiveModule module;
        private readonly Func<OpenArticleDialogNavigator> navigator;

        public OpenArticleCommand(Mediator scope, IPerspectiveModule module, Func<OpenArticleDialogNavigator> navigator) : base(scope)
        {
            this.module = module;
            this.navigator = navigator;
            RefreshCanExecuteWhenSelectionChange<Article>();
        }

        public override string Title => Language.GetLang("LANG_OPEN_ARTICLE");

        protected override bool CanExecuteCore(object parameter) => Scope.For<Article>().Selection.Get().Any();

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override void ExecuteCore(object parameter)
        {
            var list = module.Views.GetIfShown(typeof(ArticleListViewModel))?.ViewModel as ArticleListViewModel;
            var articles = list?.Items.Select(i => i.Item).Where(a => a != null).ToList();
            if (articles == null || !articles.Any())
                return;

            navigator().OpenItem(Scope.For<Article>().Selection.Get().First(), articles, DialogSelectionBehavior.SetGlobalSelection);
        }
    }
}
