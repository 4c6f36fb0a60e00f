/*
 * Adapts a function returning entities for a given sort into an items provider. Each FetchRange
 * calls the function again with the sort passed to it. Count calls it once with the constructor's
 * sort and caches the size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.Controls.WPF.Lists;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.Lists
{
   public class ListItemsProvider<TEntity> : IItemsProvider<TEntity> where TEntity : DbParametricItem, new()
   {
      private readonly Func<SortDescriptionCollection, IList<TEntity>> source;
      private readonly SortDescriptionCollection sortDescription;
      /// <summary>
      /// -1 means not yet counted; only Count assigns it, so once computed it is never refreshed.
      /// </summary>
      private int count = -1;

      public ListItemsProvider(Func<SortDescriptionCollection, IList<TEntity>> source, SortDescriptionCollection sortDescription)
      {

         this.source = source;
         this.sortDescription = sortDescription;
         if (Updated != null) Updated(this, new EventArgs());
      }

      public event EventHandler Updated;

      public int Count
      {
         get
         {
            if (count == -1) count = source(sortDescription).Count;
            return count;
         }
      }

      public string SearchTerm { get; set; }

      public IReadOnlyCollection<TEntity> FetchRange(int startIndex, int pageCount, SortDescriptionCollection sortDescriptions)
      {
         // Both values at or below zero mean fetch everything.
         if (startIndex <= 0 && pageCount <= 0)
         {
            return source(sortDescriptions).ToList();
         }
         else
         {
            // Example: startIndex 20, pageCount 10 return items 20 to 29; startIndex 0, pageCount
            // 10 return the first ten; startIndex 5, pageCount 0 return an empty list.
            return source(sortDescriptions).Skip(startIndex).Take(pageCount).ToList();
         }
      }
   }
}
