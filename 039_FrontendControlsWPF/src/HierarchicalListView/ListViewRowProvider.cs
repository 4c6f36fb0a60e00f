/*
 * Flattens a tree of rows into one observable list, exposed read-only through Rows, for a list
 * view that shows children beneath their parents. Top-level rows come from the factory, and each
 * row in their subtrees gets a handler on its VisibleChildren. When a row's visible children
 * change, the handler removes the old rows from the flat list. It inserts new ones right after the
 * parent and the rows already shown under it. Removing a top-level row unsubscribes its whole
 * subtree and takes its visible descendants out of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.HierarchicalListView
{
    public class ListViewRowProvider : IListViewRowProvider
    {
        /// <summary>
        /// Read-only view over internalRows; both expose the same items, and only this class
        /// changes them.
        /// </summary>
        private ReadOnlyObservableCollection<IListViewRow> rows;
        private IListViewRowFactory factory;
        private ObservableCollection<IListViewRow> internalRows;

        public ListViewRowProvider(IListViewRowFactory factory)
        {
            this.factory = factory;

            internalRows = new ObservableCollection<IListViewRow>();
            rows = new ReadOnlyObservableCollection<IListViewRow>(internalRows);
        }

        public ReadOnlyObservableCollection<IListViewRow> Rows
        {
            get { return rows; }
        }

        public void Load(IEnumerable<object> dataObjects)
        {
            internalRows.Clear();
            AddRows(dataObjects);
        }

        public void AddRows(IEnumerable<object> dataObjects)
        {
            var newRows = new List<IListViewRow>();

            foreach (var obj in dataObjects)
            {
                // Each row is created with a null parent, making it top-level; only this row
                // enters the list, and descendants appear only when a VisibleChildren change
                // reports them.
                var row = factory.CreateWithChildren(obj, null);
                newRows.Add(row);
            }

            newRows.ForEach(row =>
            {
                SubscribeToChildrenCollectionChanges(row);
                internalRows.Add(row);
            });
        }

        public void RemoveRows(IEnumerable<object> dataObjects)
        {
            // Only top-level rows whose Data matches are removed. Their visible descendants are
            // removed along with them.
            var rowsToRemove = internalRows.Where(row => dataObjects.Contains(row.Data)).ToList();
            RemoveRows(rowsToRemove);
        }

        public void RemoveRows(IEnumerable<IListViewRow> rows)
        {
            // Order matters: handlers are removed first so the removals below raise no handler
            // work, then descendants go before the row itself.
            rows.ForEach(row =>
            {
                UnsubscribeToChildrenCollectionChanges(row);
                RemoveVisibleDescendants(row);
                internalRows.Remove(row);
            });
        }

        private void RemoveVisibleDescendants(IListViewRow row)
        {
            // Recurses depth-first, so grandchildren leave the list before their own parent does.
            foreach (IListViewRow childRow in row.VisibleChildren)
            {
                RemoveVisibleDescendants(childRow);
                internalRows.Remove(childRow);
            }
        }

        private static bool IsDescendantOf(IListViewRow row, IListViewRow ancestor)
        {
            // Walks the Parent chain upward; a row is not counted as its own descendant.
            for (var current = row.Parent; current != null; current = current.Parent)
                if (current == ancestor) return true;
            return false;
        }

        private void UnsubscribeToChildrenCollectionChanges(IListViewRow row)
        {
            row.VisibleChildren.CollectionChanged -= RowChildren_CollectionChanged;
            row.Children.ForEach(childRow => UnsubscribeToChildrenCollectionChanges(childRow));
        }

        private void SubscribeToChildrenCollectionChanges(IListViewRow row)
        {
            row.VisibleChildren.CollectionChanged += RowChildren_CollectionChanged;
            // Walks all Children, not only visible ones, so a row hidden now still reports when it
            // later becomes visible.
            row.Children.ForEach(childRow => SubscribeToChildrenCollectionChanges(childRow));
        }

        private void RowChildren_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                e.OldItems.Cast<IListViewRow>().ForEach(row =>
                {
                    // Only the reported rows are removed, not any descendants they had on show.
                    internalRows.Remove(row);
                });

            if (e.NewItems != null)
            {
                var childRows = e.NewItems.Cast<IListViewRow>().ToList();
                // All new rows are assumed to share the first row's parent; if that parent is not
                // in the list, IndexOf gives -1 and insertion starts at index 0.
                int parentIndex = internalRows.IndexOf(childRows.First().Parent);
                // New children go in after the parent's rows already shown, keeping their order.
                int insertIndex = parentIndex + 1;
                while (insertIndex < internalRows.Count && IsDescendantOf(internalRows[insertIndex], childRows.First().Parent))
                    insertIndex++;
                // Example: list [A, A1, A2, B] and new child A3 of A give parentIndex 0,
                // insertIndex 1. Then A1 and A2 are skipped as A's descendants, stopping at 3, so
                // the result is [A, A1, A2, A3, B].
                childRows.ForEach(childrow => internalRows.Insert(insertIndex++, childrow));
            }
        }
    }
}
