/*
 * Opens the article dialog for the first selected article and lets it navigate among all articles
 * in the shown article list view. Execute returns silently when that view is not shown, when its
 * view model is not an ArticleListViewModel, or when it has no items. The navigator is told to set
 * the global selection.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.ViewModels;
using Domain;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Language;
using SYVARO.Articles.Dialogs.ArticleDialog;
using SYVARO.Articles.ViewModels;

namespace SYVARO.Articles.Commands
{
    public class OpenArticleCommand : MidafenCommand
    {
        public OpenArticleCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_OPEN_ARTICLE");
            }
        }
        public override bool CanExecute(object parameter)
        {
            // Checks only that the selection is non-empty, not the list view, so Execute can still
            // end without opening anything.
            return !this.Scope.For<Article>().Selection.Get().Empty();
        }

        public override void Execute(object parameter)
        {
            // With several articles selected, only the first is opened.
            Article selectedArticle = this.Scope.For<Article>().Selection.Get().First();
            IPaneContainerViewModel<IView> viewModel = this.Scope.Views.GetIfShown(typeof(ArticleListViewModel));
            if (viewModel == null)
                return;

            ArticleListViewModel articleListViewModel = viewModel.ViewModel as ArticleListViewModel;
            if (articleListViewModel == null)
                return;

            if (articleListViewModel.Items.IsNullOrEmpty())
                return;

            // Rows without an item are dropped, so navigation covers only real articles, in the
            // list view's order.
            List<Article> allArticlesInTreeDisplay = articleListViewModel.Items.Select(i => i.Item).IgnoreNulls().ToList();

            // SetGlobalSelection is used here, whereas the sub-article variant passes None.
            OpenArticleDialogNavigator dialogNavigator = new OpenArticleDialogNavigator(this.Scope, allArticlesInTreeDisplay, DialogSelectionBehavior.SetGlobalSelection);
            dialogNavigator.OpenItem(selectedArticle);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
