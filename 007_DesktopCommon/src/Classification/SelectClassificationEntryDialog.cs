/*
 * Shows a classification tree in a dialog and reports one chosen ClassificationEntry through the
 * ClassificationEntrySelected event. The tree widget is created on the first read of TreeView and
 * reloaded on every read. Its selection events update the list of selected entries, and OK is
 * allowed only when exactly one entry is selected. A double-click confirms at once, but only for a
 * single entry with no subclassifications. OK closes the view before raising the event; Cancel
 * only closes it.
 */
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Classification.Views;
using Desktop.Common.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Data;

namespace Desktop.Common.Classification
{
    public class SelectClassificationEntryDialog : ViewModelBase<SelectClassificationEntryView>
    {
        #region members
        
        private readonly ISqlExecuter sqlExecuter;
        private readonly IItemCache itemCache;
        /// <summary>
        /// Optional classification types for the tree; it stays null when the caller gives none and
        /// is passed on as is.
        /// </summary>
        private readonly IEnumerable<ClassificationType> dataSource;
        private readonly IClassificationTreeWidgetBoldManager boldManager;
        private ClassificationTreeWidgetViewModel treeView;
        /// <summary>
        /// Starts empty, so CanOK is false until the tree reports a selection.
        /// </summary>
        private IList<ClassificationEntry> selection = new List<ClassificationEntry>();

        #endregion

        public SelectClassificationEntryDialog(ISqlExecuter sqlExecuter, IItemCache itemCache, SelectClassificationEntryView view,
            IClassificationTreeWidgetBoldManager boldManager, IEnumerable<ClassificationType> dataSource = null) : base(view)
        {
            View.Ok += OnOK;
            View.Cancel += OnCancel;

            this.sqlExecuter = sqlExecuter;
            this.itemCache = itemCache;
            this.boldManager = boldManager;
            this.dataSource = dataSource;
        }

        public event Action<ClassificationEntry> ClassificationEntrySelected;

        public TreeViewWidgetViewModel TreeView
        {
            get
            {
                // The widget and its handlers are set up once, so handlers are never attached
                // twice.
                if (treeView == null)
                {
                    treeView = new ClassificationTreeWidgetViewModel(sqlExecuter, itemCache, boldManager, dataSource, true, null, null);
                    treeView.SelectionChanged += OnSelectionChanged;
                    treeView.DoubleClicked += OnDoubleClicked;
                }
                // The reload runs on every read of the property, not only the first.
                treeView.Reload();
                return treeView;
            }
        }

        public bool CanOK => selection.Count == 1;

        private void OnDoubleClicked(object sender)
        {
            if (!CanOK)
            {
                return;
            }
            // CanOK guarantees exactly one entry here; with a SubclassificationCount of 3 the
            // double-click does nothing, and with 0 it confirms.
            if (selection.All(ce => ce.SubclassificationCount > 0))
            {
                return;
            }
            OnOK();
        }

        private void OnSelectionChanged(IEnumerable<object> selectedItems)
        {
            // Non-entry items in the tree selection are dropped; zero or two entries disable OK.
            selection = selectedItems.OfType<ClassificationEntry>().ToList();
            Notify(() => CanOK);
        }

        private void OnOK()
        {
            View.Close();
            // First() depends on the single entry that CanOK guarantees; subscribers are notified
            // after the view has closed.
            ClassificationEntrySelected?.Invoke(selection.First());
        }

        private void OnCancel()
        {
            View.Close();
        }
    }
}
