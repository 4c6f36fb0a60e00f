/*
 * Reacts to a newly added item by adding it to the list only when it belongs to the item currently
 * selected elsewhere. Belonging is decided by the supplied belongsTo predicate.
 */
using System;
using Infrastructure.ORM;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using System.Linq;

namespace Desktop.Common.Lists.Decorators
{
    public class FilteredListItemAddedDecorator<TItem, TFilteredItem> : IListItemAddedDecorator<TItem, ParametricItemListItemViewModel<TItem>>
        where TItem : DbParametricItem, new() where TFilteredItem : DbParametricItem
    {
        private readonly Func<TItem, TFilteredItem, bool> belongsTo;
        private readonly Mediator scope;

        public FilteredListItemAddedDecorator(Func<TItem, TFilteredItem, bool> belongsTo, Mediator scope)
        {
            this.scope = scope;
            this.belongsTo = belongsTo;
        }

        private TFilteredItem CurrentSelection
        {
            // Takes the first selected TFilteredItem from the scope, or null when nothing of that
            // type is selected.
            get { return scope.For<TFilteredItem>().Selection.Get().FirstOrDefault(); }
        }

        public void ItemAdded(ListViewModelBase<TItem, ParametricItemListItemViewModel<TItem>> listVm, TItem item)
        {
            // With no selection there is nothing to match against, so the new item is dropped
            // rather than shown.
            if (CurrentSelection == null)
                return;

            if (belongsTo(item, CurrentSelection))
                listVm.AddItem(item); 
        }
    }
}
