/*
 * Closed, sealed form of the item view model base, adding nothing to it.
 */
using Infrastructure.ORM;
using Frontend.WPF.ViewModel;

namespace Frontend.Controls.WPF.ParametricItemList
{
    public sealed class ParametricItemListItemViewModel<TItem> : ParametricItemListItemViewModelBase<TItem>
        where TItem : DbParametricItem
    {
    }
}
