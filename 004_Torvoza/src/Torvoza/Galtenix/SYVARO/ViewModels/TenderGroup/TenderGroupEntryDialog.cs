/*
 * Lets the user pick one tender group from a tree and hands it to a callback; double-click only
 * accepts a single selected group with no child groups.
 */
using System;
using System.Linq;

using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;

using Torvoza.Galtenix.SYVARO.Views.TenderGroup;

namespace Torvoza.Galtenix.SYVARO.ViewModels.TenderGroup
{
    public class TenderGroupEntryDialog : ViewModelBase<SelectTenderGroupEntryDialogView>
    {
        private readonly Action<Domain.TenderGroup> callback;
        private TenderGroupTreeWidgetViewModel treeView;
        private System.Collections.Generic.IList<Domain.TenderGroup> selection;

        public TenderGroupEntryDialog(SelectTenderGroupEntryDialogView view, Action<Domain.TenderGroup> callback) : base(view)
        {
            this.callback = callback;

            this.View.OK += this.OnOK;
            this.View.Cancel += this.OnCancel;
            // Reading TreeView here creates the tree view model, subscribes to its selection and
            // loads its items before the double-click handler is attached.
            this.TreeView.View.DoubleClick += this.OnDoubleClick;
        }

        public TreeViewWidgetViewModel TreeView
        {
            get
            {
                if (this.treeView == null)
                {
                    this.treeView = new TenderGroupTreeWidgetViewModel();
                    this.treeView.SelectionChanged += this.OnSelectionChanged;
                }

                // Every read of this property reloads all items, not only the first read.
                this.treeView.ReloadItems();
                return this.treeView;
            }
        }

        /// <summary>
        /// Example: one selected group whose child count is 2 gives false; one leaf group with
        /// count 0 gives true; two selected groups give false.
        /// </summary>
        public bool CanOK => this.selection != null && this.selection.Count == 1 && (int)this.selection.First().GetValue(new Domain.TenderGroupMapper().GetChildTenderGroupCount()) == 0;

        public void OnOK()
        {
            this.callback(this.selection.First());
            this.View.Close();
        }

        public void OnDoubleClick(object obj)
        {
            if (this.CanOK)
            {
                this.OnOK();
            }
        }

        public void OnCancel()
        {
            this.View.Close();
        }

        private void OnSelectionChanged(System.Collections.Generic.IEnumerable<object> selectedItems)
        {
            this.selection = selectedItems.OfType<Domain.TenderGroup>().ToList();
            // Notifies listeners that CanOK may have changed after each selection change.
            this.Notify(() => this.CanOK);
        }
    }
}
