/*
 * Saves one item or many, or deletes one, with each call returning a bool.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.Persistence
{
    public interface IDbItemPersister<TDbItem> where TDbItem : DbParametricItem
    {
        bool Delete(TDbItem item);

        bool Save(IEnumerable<TDbItem> items);

        bool Save(TDbItem item);
    }
}
