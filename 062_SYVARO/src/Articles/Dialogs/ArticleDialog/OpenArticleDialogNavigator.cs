/*
 * Opens an article in a dialog and lets the user step forward and back through a given list of
 * articles. The list order sets the navigation order, and each step looks up the shown article
 * with IndexOf. Each step loads the new article into the same view model and registers fresh
 * next/previous commands bound to it. It may also move the global article selection. After the
 * dialog, the view model is unloaded and an edit event is fired with the current selection.
 */
namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.Notification;
    using Domain;

    using Frontend.Infrastructure.Commands;
    using Frontend.WPF.Dialogs;

    using Torvoza.Galtenix.Language;

    public class OpenArticleDialogNavigator
    {
        private readonly Mediator scope;

        /// <summary>
        /// Looked up by IndexOf, so if an article appears twice, navigation always resolves to its
        /// first occurrence.
        /// </summary>
        private readonly IList<Article> articles;
        private readonly DialogSelectionBehavior selectionBehavior;

        public OpenArticleDialogNavigator(Mediator scope, IList<Article> items, DialogSelectionBehavior selectionBehavior = DialogSelectionBehavior.SetGlobalSelection)
        {
            this.scope = scope;
            this.articles = items;
            this.selectionBehavior = selectionBehavior;
        }

        ~OpenArticleDialogNavigator()
        {
        }

        public void OpenItem(Article article)
        {
            var dialog = new Dialog
            {
                Title = Language.GetLang("LANG_ARTICLE")
            };

            var dialogViewModel = new ArticleDialogViewModel(this.scope, this.selectionBehavior);

            // These commands capture the opened article; each later step replaces them so the
            // captured article always matches the one shown.
            var nextCommand =
                new DelegateCommand(o => this.NextItem(dialogViewModel, article), l => this.CanNextItem(article));
            var previousCommand = new DelegateCommand(o => this.PrevItem(dialogViewModel, article), l => this.CanPrevItem(article));

            dialogViewModel.RegisterNextPrevCallbacks(nextCommand, previousCommand);

            dialogViewModel.Load(article);
            var dw = new WpfUtilWrapper(this.scope.Views.DialogOwner);
            dw.ShowDialog(dialog, dialogViewModel, true);

            // Runs only after ShowDialog returns, so unloading and the edit event follow the
            // dialog.
            dialogViewModel.Unload();

            // Notify that the selected articles were edited.
            this.scope.For<Article>().Edit.After.Fire(this.scope.For<Article>().Selection.Get());
        }

        private void NextItem(ArticleDialogViewModel vm, Article current)
        {         
            var currentIndex = articles.IndexOf(current);

            // Relies on CanNextItem having allowed the step; past the end, ElementAt throws.
            var next = articles.ElementAt(currentIndex + 1);
           
            vm.Load(next);

            // Rebinding is needed because the old commands still point at the previous article.
            var nextCommand = new DelegateCommand(o => this.NextItem(vm, next), l => this.CanNextItem(next));
            var previousCommand = new DelegateCommand(o => this.PrevItem(vm, next), l => this.CanPrevItem(next));

            vm.RegisterNextPrevCallbacks(nextCommand, previousCommand);
            // With any other behavior the global selection is left untouched while browsing.
            if (this.selectionBehavior == DialogSelectionBehavior.SetGlobalSelection)
            {
                this.scope.For<Article>().Selection.Set(next);
            }
        }

        private void PrevItem(ArticleDialogViewModel vm, Article current)
        {
            var currentIndex = articles.IndexOf(current);

            var prev = articles.ElementAt(currentIndex - 1);

            vm.Load(prev);

            var nextCommand = new DelegateCommand(o => this.NextItem(vm, prev), l => this.CanNextItem(prev));
            var previousCommand = new DelegateCommand(o => this.PrevItem(vm, prev), l => this.CanPrevItem(prev));

            vm.RegisterNextPrevCallbacks(nextCommand, previousCommand);

            if (this.selectionBehavior == DialogSelectionBehavior.SetGlobalSelection)
            {
                this.scope.For<Article>().Selection.Set(prev);
            }
        }

        private bool CanNextItem(Article current)
        {
            // For three articles with current at index 2 this gives 3, not below 3, so false; an
            // article not in the list gives -1+1=0, also false.
            var currentIndex = articles.IndexOf(current)+1;
            return currentIndex > 0 && currentIndex < articles.Count;
        }

        private bool CanPrevItem(Article current)
        {
            // False at the first article (index 0) and for an article missing from the list (-1).
            return articles.IndexOf(current) > 0;
        }
    }
}
