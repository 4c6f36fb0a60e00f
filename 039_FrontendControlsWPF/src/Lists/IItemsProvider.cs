/*
 * Paged item source, covariant in T. It offers Count, FetchRange for one page under the given sort
 * descriptions, and Updated to signal changes.
 */
namespace Frontend.Controls.WPF.Lists {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public interface IItemsProvider<out T> {
        event EventHandler Updated;

        int Count { get; }

        IReadOnlyCollection<T> FetchRange(int startIndex, int pageCount, SortDescriptionCollection sortDescriptions);
    }
}
