/*
 * Keeps a list view's selection in step with the shared selection for TItem held by the Mediator
 * scope. A user selection enters through OnSelectionChanged, is written to the scope, then read
 * back and applied to the view. Selections set elsewhere arrive through the handler subscribed in
 * the constructor. OnShown pulls the current shared selection when the view appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Lists.Selection
{
    public class ListSelectionHandler<TItem, TVmItem> where TItem : DbParametricItem where TVmItem : Frontend.Controls.WPF.ParametricItemList.ParametricItemListItemViewModelBase<TItem>
    {
        public ListSelectionHandler(ICollection<TVmItem> listItems, IMultipleSelectionListView listView, Mediator scope, Type ownerType)
        {
            this.scope = scope;
            this.ownerType = ownerType;
            this.listItems = listItems;
            this.listView = listView;
            SelectedItems = new List<TItem>();
            SelectionChanged = new WeakEvent<IList>();
            this.scope.For<TItem>().Selection.Changed.After += GlobalSelectionChanged;
        }

        public WeakEvent<IList> SelectionChanged { get; set; }
        public bool Any => SelectedItems.Any();

        public IList<TItem> SelectedItems { get; }

        public void OnShown()
        {
            GlobalSelectionChanged(scope.For<TItem>().Selection.Get());
        }

        public void OnSelectionChanged(IList objects)
        {
            // A wait cursor is shown only for more than 30 objects; with null, the using block
            // disposes nothing.
            using (objects.Count > 30 ? new WaitCursor() : null)
            {
                SelectedItems.Clear();
                // Each object must be a TVmItem or the cast throws; rows with a null Item are
                // skipped.
                foreach (TVmItem obj in objects)
                    if (obj.Item != null)
                        SelectedItems.Add(obj.Item);

                if (SelectedItems.Any())
                {
                    // While the flag is set, GlobalSelectionChanged ignores notifications, so the
                    // handler's own Set does not reapply the selection.
                    ignoreGlobalSelections = true;
                    scope.For<TItem>().Selection.Set(SelectedItems);
                    ignoreGlobalSelections = false;
                    // The view shows the selection as read back from the scope, not the local
                    // list.
                    var selectedItems = scope.For<TItem>().Selection.Get();
                    SetListSelection(selectedItems);
                    scope.Focus.Set(ownerType, typeof(TItem));
                }
                else
                {
                    scope.For<TItem>().Selection.Clear();
                }
            }
        }

        void GlobalSelectionChanged(IEnumerable<TItem> items)
        {
            if (!ignoreGlobalSelections)
                SetListSelection(items);
        }

        void SetListSelection(IEnumerable<TItem> items)
        {
            SelectedItems.Clear();
            // Only rows in listItems whose Item equals a selected item are kept, so selected items
            // missing from this list are dropped.
            var list = listItems.Where(x => items.Any(y => y.Equals(x.Item))).ToList();
            SelectedItems.AddRangeUnique(list.Select(x => x.Item));
            listView.SetSelectedItems(list);
            // Listeners get a copy, so the next Clear does not change what they received.
            SelectionChanged?.Fire(SelectedItems.ToList(), this);
        }

        readonly ICollection<TVmItem> listItems;
        readonly IMultipleSelectionListView listView;
        readonly Mediator scope;
        readonly Type ownerType;

        bool ignoreGlobalSelections;
    }
}
