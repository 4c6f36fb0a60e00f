/*
 * Turns a WPF SortDescriptionCollection into the ORM's OrderByCollection, keeping each property
 * name in order and mapping Ascending to Ascending and every other direction to Descending; null
 * input gives null, empty input an empty collection.
 */
using Infrastructure.ORM;
namespace Frontend.Controls.WPF.ParametricItemList
{
    using System.ComponentModel;

    public static class SortDescriptionCollectionExtentions
    {
        public static OrderByCollection ToOrderByCollection(this SortDescriptionCollection collection)
        {
            if (collection == null) { return null; }
            OrderByCollection result = new OrderByCollection();
            foreach (var description in collection)
            {
                OrderByDirection direction = description.Direction == ListSortDirection.Ascending ? OrderByDirection.Ascending : OrderByDirection.Descending;
                result.Add(new OrderByDescription(description.PropertyName, direction));
            }
            return result;
        }
    }    
}
