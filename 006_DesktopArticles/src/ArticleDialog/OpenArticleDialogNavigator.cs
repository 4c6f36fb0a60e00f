using System.Collections.Generic;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;

namespace Desktop.Articles.ArticleDialog
{
    /// <summary>
    /// Opens the item dialog on one item of a list and steps through that list (next/previous).
    /// With SetGlobalSelection the main selection follows each step. When the dialog closes, the
    /// selected items are announced as edited.
    /// </summary>
    public class OpenArticleDialogNavigator
    {
        private readonly Mediator scope;
        private readonly OpenDialog dialog;

        public OpenArticleDialogNavigator(Mediator scope, OpenDialog dialog)
        {
            this.scope = scope;
            this.dialog = dialog;
        }

        public void OpenItem(Article article, IList<Article> articles, DialogSelectionBehavior selectionBehavior = DialogSelectionBehavior.SetGlobalSelection)
        {
            var current = article;

            void Show(Article item)
            {
                current = item;
                dialog.Load(item.Id);
                if (selectionBehavior == DialogSelectionBehavior.SetGlobalSelection)
                {
                    scope.For<Article>().Selection.Set(item);
                }
            }

            // IndexOf is -1 for an item not in the list: then neither step is offered.
            var next = new DelegateCommand(o => Show(articles[articles.IndexOf(current) + 1]),
                o => articles.IndexOf(current) >= 0 && articles.IndexOf(current) + 1 < articles.Count);
            var previous = new DelegateCommand(o => Show(articles[articles.IndexOf(current) - 1]), o => articles.IndexOf(current) > 0);

            dialog.SelectionBehavior = selectionBehavior;
            dialog.Open(article, next, previous);

            scope.For<Article>().Edit.After.Fire(scope.For<Article>().Selection.Get());
        }
    }
}
