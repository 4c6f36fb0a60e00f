using System;
using Desktop.Common.Dialogs;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;

namespace Desktop.Articles.ArticleDialog
{
    /// <summary>
    /// Opens the item dialog (modal) on an item, with the caller's next and previous commands; Load
    /// shows another item in the open dialog (what those commands do). Open(id) and Load(id) read
    /// the item afresh by its id; Open(item) shows the caller's item.
    /// </summary>
    public class OpenDialog : IOpenArticleDialog
    {
        private readonly Func<DialogSelectionBehavior, ArticleDialogViewModel> createViewModel;
        private readonly IDbItemBuilderFactory builderFactory;
        private ArticleDialogViewModel viewModel;

        public OpenDialog(Func<DialogSelectionBehavior, ArticleDialogViewModel> createViewModel, IDbItemBuilderFactory builderFactory)
        {
            this.createViewModel = createViewModel;
            this.builderFactory = builderFactory;
        }

        /// <summary>
        /// The main selection follows the shown item unless the caller says otherwise.
        /// </summary>
        public DialogSelectionBehavior SelectionBehavior { get; set; } = DialogSelectionBehavior.SetGlobalSelection;

        public bool Open(int articleId, DelegateCommand nextCommand, DelegateCommand prevCommand)
        {
            var article = GetArticle(articleId);
            return article != null && Open(article, nextCommand, prevCommand);
        }

        public bool Open(Article article, DelegateCommand nextCommand, DelegateCommand prevCommand)
        {
            viewModel = createViewModel(SelectionBehavior);
            viewModel.Load(article);
            if (nextCommand != null && prevCommand != null)
            {
                viewModel.RegisterNextPrevCallbacks(nextCommand, prevCommand);
            }

            try
            {
                return new WpfUtilWrapper().ShowDialog(new ArticleDialogView(), viewModel);
            }
            finally
            {
                viewModel.Unload();
                viewModel = null;
            }
        }

        public void Load(int articleId)
        {
            var article = GetArticle(articleId);
            if (viewModel != null && article != null)
            {
                viewModel.Load(article);
            }
        }

        private Article GetArticle(int articleId) => builderFactory.Get<Article>().GetItem(articleId);
    }
}
