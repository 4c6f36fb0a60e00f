/*
 * Serves entities from an in-memory list as an items provider, returning either the whole list or
 * one page of it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.Lists
{
  public class SimpleListItemsProvider<TEntity> : IItemsProvider<TEntity> where TEntity : DbParametricItem
  {
    private readonly List<TEntity> source;

    public SimpleListItemsProvider(IEnumerable<TEntity> source)
    {
      this.source = source.AsList();
      Updated?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler Updated;

    public int Count => source.Count;

    public IReadOnlyCollection<TEntity> FetchRange(int startIndex, int pageCount, SortDescriptionCollection sortDescriptions)
    {
      // When both the start index and the page count are zero or less, the list itself is
      // returned; otherwise a copied slice is returned, so start 20 and count 10 over 25 items
      // gives items 20 to 24.
      if (startIndex <= 0 && pageCount <= 0)
        return source;
      else
        return source.Skip(startIndex).Take(pageCount).ToList();
    }
  }
}
