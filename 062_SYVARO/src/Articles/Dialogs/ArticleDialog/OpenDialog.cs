using System.Windows;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    /// <summary>
    ///     Exposes necessary methods to open the Article Dialog. Handles creation of dialog, setting up view model etc.
    /// </summary>
    public class OpenDialog
    {
        private ArticleDialogViewModel vm;

        /// <summary>
        ///     Opens the Article Dialog given the specified Article Id
        /// </summary>
        /// <param name="articleId">The ArtikelId of the Article to show in the dialog</param>
        public bool Open(int articleId, DelegateCommand nextCommand, DelegateCommand prevCommand)
        {
            var article = this.GetArticleById(articleId);

            if (article == null)
            {
                return false;
            }

            return this.Open(article, nextCommand, prevCommand);
        }

        /// <summary>
        ///     Opens the Article Dialog given the specified Article
        /// </summary>
        /// <param name="article">The Article to show in the dialog</param>
        public bool Open(Torvoza.Galtenix.Classes.Article article, DelegateCommand nextCommand, DelegateCommand prevCommand)
        {
            // Routes through the id overload so the dialog always shows a freshly read
            // Domain.Article rather than the caller's object.
            var r = this.Open(article.ID, nextCommand, prevCommand);

            if (r)
            {
                // Reloads the caller's article only when the dialog returns true, so its in-memory
                // copy picks up the saved changes.
                article.Load();
            }

            return r;
        }

        /// <summary>
        ///     Opens the Article Dialog given the specified Article
        /// </summary>
        /// <param name="article">The Article to show in the dialog</param>
        public bool Open(Domain.Article article, DelegateCommand nextCommand, DelegateCommand prevCommand)
        {
            // Keeps the view model in a field so Load can push fresh data into the open dialog,
            // for example when moving to the next or previous article.
            var dialog = new Dialog { Title = Language.GetLang("LANG_ARTICLE") };
            this.vm = new ArticleDialogViewModel();
            this.vm.Load(article);
            this.vm.RegisterNextPrevCallbacks(nextCommand, prevCommand);

            // Blocks until the dialog closes and returns its result.
            return DialogHelper.ShowDialog(dialog, this.vm);
        }

        /// <summary>
        ///     Re-load the data from the given article into the view model
        /// </summary>
        public void Load(Torvoza.Galtenix.Classes.Article article)
        {
            // Reads the article again from the database by id instead of reusing the passed
            // object.
            this.vm.Load(this.GetArticleById(article.ID));
        }

        private Domain.Article GetArticleById(int articleId)
        {
            var builder = new DbItemMapperBuilder<Domain.Article>();
            return builder.GetItem(articleId);
        }
    }
}
