using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    /// <summary>
    /// TSource is the item type to create ie. Room
    /// </summary>
    /// <typeparam name="TSource"></typeparam>
    public interface IDbItemBuilderCustomAttributeHandler<in TSource>
    {
        /// <summary>
        /// Picks the attributes this handler loads itself out of the requested set.
        /// </summary>
        IEnumerable<IAttributeDefinition> GetAttributesToHandle(IEnumerable<IAttributeDefinition> attributesToLoad);

        /// <summary>
        /// Loads those attributes for a whole batch of items at once.
        /// </summary>
        void LoadAttributeValues(IEnumerable<TSource> itemsToLoadAttributesFor, IEnumerable<IAttributeDefinition> customAttributesToLoad);
    }
}
