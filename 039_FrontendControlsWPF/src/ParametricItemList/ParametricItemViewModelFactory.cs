/*
 * Wraps each DbParametricItem in a new TVmItem holding the item and black text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.ParametricItemList
{
    public class ParametricItemViewModelFactory<TItem, TVmItem> : IParametricItemViewModelFactory<TItem, TVmItem>
        where TItem : DbParametricItem, new()
        where TVmItem : ParametricItemListItemViewModelBase<TItem>, new()
    {
        public IEnumerable<TVmItem> CreateViewModels(IEnumerable<TItem> items)
        {
            var list = items;
            // Select is deferred, so view models are created only as the result is enumerated, and
            // new ones each time.
            var vms = list.Select(x => new TVmItem
                {
                    Item = x,
                    TextColor = Brushes.Black
                }
            );

            return vms;
        }
    }
}
