/*
 * Opens the article dialog for the article referenced by the first selected sub article. The
 * dialog can step through the Sub articles of every row in the shown sub-article list. Execute
 * returns without action when that list is not shown, has another view model type or has no items.
 * The navigator is created with DialogSelectionBehavior.None.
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
    public class OpenArticleForSubArticleCommand : MidafenCommand
    {
        public OpenArticleForSubArticleCommand(Mediator scope) : base(scope)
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
            return !this.Scope.For<SubArticle>().Selection.Get().Empty();
        }

        public override void Execute(object parameter)
        {
            // With several sub articles selected, only the first one's referenced article is
            // opened.
            SubArticle selectedSubArticle = this.Scope.For<SubArticle>().Selection.Get().First();
            IPaneContainerViewModel<IView> viewModel = this.Scope.Views.GetIfShown(typeof(ArticleSubsListViewModel));
            if (viewModel == null)
                return;

            ArticleSubsListViewModel subsListViewModel = viewModel.ViewModel as ArticleSubsListViewModel;
            if (subsListViewModel == null)
                return;

            if (subsListViewModel.Items.IsNullOrEmpty())
                return;

            // Each row's item is mapped to its Sub article, and null Sub values are removed before
            // the list is built.
            List<Article> allArticlesInTreeDisplay = subsListViewModel.Items.Select(i => i.Item).Select(item => item.Sub).IgnoreNulls().ToList();

            OpenArticleDialogNavigator dialogNavigator = new OpenArticleDialogNavigator(this.Scope, allArticlesInTreeDisplay, DialogSelectionBehavior.None);
            // The article opened is the Sub of the selected entry, not the SubArticle itself.
            dialogNavigator.OpenItem(selectedSubArticle.Sub);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
