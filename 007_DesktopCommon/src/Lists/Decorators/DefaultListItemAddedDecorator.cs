/*
 * Default reaction to a newly added item: it hands every item straight to the list view model's
 * AddItem, with no filtering or conditions.
 */
using Infrastructure.ORM;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Lists.Decorators
{
    public class DefaultListItemAddedDecorator<TItem, TVmItem> : IListItemAddedDecorator<TItem, TVmItem>
        where TItem : DbParametricItem, new() 
        where TVmItem : ParametricItemListItemViewModelBase<TItem>
    {
        public void ItemAdded(ListViewModelBase<TItem, TVmItem> listVm, TItem item)
        {
            listVm.AddItem(item);
        }
    }
}
