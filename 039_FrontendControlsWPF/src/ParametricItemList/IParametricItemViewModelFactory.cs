/*
 * Builds list row view models from parametric items. The in and out variance lets a factory be
 * used where base items or derived view models are expected.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.ParametricItemList {
    public interface IParametricItemViewModelFactory<in TItem, out TVmItem> where TItem : DbParametricItem where TVmItem : ParametricItemListItemViewModelBase<TItem> {
        IEnumerable<TVmItem> CreateViewModels(IEnumerable<TItem> items);
    }
}
