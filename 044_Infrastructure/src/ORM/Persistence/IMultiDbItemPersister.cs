/*
 * Saves or deletes whole sets of items, with each call returning a bool.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.Persistence
{
    public interface IMultiDbItemPersister<TDbItem> where TDbItem : DbParametricItem
    {
        bool Delete(IEnumerable<TDbItem> item);

        bool Save(IEnumerable<TDbItem> items);
    }
}
