/*
 * Wraps each parametric database item in a list view model, colouring its text green when the item
 * is new and black otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using Desktop.Common;

using Frontend.Controls.WPF.ParametricItemList;

using Infrastructure.ORM;

namespace Desktop.Systems.Common {
    #region Using Directives

    #endregion

    public class NewItemRowHighlightedViewModelFactory<TItem> : IParametricItemViewModelFactory<TItem, ParametricItemListItemViewModel<TItem>>
        where TItem : DbParametricItem {
        public IEnumerable<ParametricItemListItemViewModel<TItem>> CreateViewModels(
            IEnumerable<TItem> items
        ) {
            // Select is deferred, so fresh view models are built each time the result is
            // enumerated.
            return items.Select(
                x => {
                    var item = new ParametricItemListItemViewModel<TItem> { Item = x, TextColor = x.IsNew ? Brushes.Green : Brushes.Black };

                    return item;
                }
            );
        }
    }
}
