/*
 * An internal loader that preloads items for lookup values, fetches one item by key, registers
 * newly added items and can be cleared.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import
{
    internal interface IItemLoader<T> where T : DbParametricItem, new()
    {
        void EagerLoad(IEnumerable<object> lookupValues, IEnumerable<AttributeDefinition> loadWithDefinitions = null);

        ItemLoaderResult<T> GetItem(object keyValue);

        void ItemAdded(T item);

        void Clear();
    }
}
