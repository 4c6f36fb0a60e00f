/*
 * A dialog view model for picking one article level from a tree and handing it to a
 * caller-supplied callback. It wires the view's Ok and Cancel events, builds the tree widget
 * lazily from the supplied mapper builder, and keeps the current tree selection in a list. CanOK
 * is recomputed from that list each time the tree reports a selection change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Articles.ViewModels;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;

namespace Desktop.Articles.Dialogs.SelectArticleLevel
{
    public class ArticleLevelEntryDialog : ViewModelBase<SelectArticleLevelEntryView>
    {
        private readonly Action<ArticleLevel> callback;
        private readonly DbItemMapperBuilderBase<ArticleLevel> builder;
        private ArticleLevelTreeWidgetViewModel treeView;
        private IList<ArticleLevel> selection = new List<ArticleLevel>();

        public ArticleLevelEntryDialog(SelectArticleLevelEntryView view, Action<ArticleLevel> callback, DbItemMapperBuilderBase<ArticleLevel> builder) : base(view)
        {
            this.View.Ok += this.OnOK;
            this.View.Cancel += this.OnCancel;

            this.callback = callback;
            this.builder = builder;
        }

        /// <summary>
        /// The widget is created and subscribed on first access only, but every read reloads its
        /// items from the builder.
        /// </summary>
        public TreeViewWidgetViewModel TreeView
        {
            get
            {
                if (this.treeView == null)
                {
                    this.treeView = new ArticleLevelTreeWidgetViewModel(this.builder);
                    this.treeView.SelectionChanged += this.OnSelectionChanged;
                }

                this.treeView.ReloadItems();
                return this.treeView;
            }
        }

        /// <summary>
        /// OK is allowed only when exactly one level is selected and its child-level count is zero.
        /// For example, a leaf level selected alone gives true, and a level with two children gives
        /// false.
        /// </summary>
        public bool CanOK
        {
            get
            {
                ArticleLevelMapper mapper = new ArticleLevelMapper();
                return this.selection.Count == 1 && (int)this.selection.First().GetValue(mapper.GetChildArticleLevelCount()) == 0;
            }
        }


        private void OnSelectionChanged(IEnumerable<object> selectedItems)
        {
            // Non-level items such as a root node are filtered out, so they never count toward the
            // selection.
            this.selection = selectedItems.OfType<ArticleLevel>().ToList();
            this.Notify(() => this.CanOK);
        }

        private void OnOK()
        {
            // CanOK's rule means this passes the single selected leaf level.
            this.callback(this.selection.First());
            this.View.Close();
        }

        private void OnCancel()
        {
            this.View.Close();
        }
    }
}
