using System;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.SearchColumns
{
    /// <summary>
    /// The attributes a search over an item type uses and offers.
    /// </summary>
    public interface ISearchAttributeBuilder
    {
        /// <summary>The attributes a plain text search looks in.</summary>
        IEnumerable<DbAttributeDefinition> GetBasicSearchAttributeDefinition();

        /// <summary>The columns a search over the item type offers.</summary>
        IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors();
    }

    /// <summary>
    /// The search attributes of TItem; an implementation found by type discovery replaces the default.
    /// </summary>
    public interface ISearchAttributeBuilder<TItem> : ISearchAttributeBuilder
    {
    }

    public interface ISearchColumnBuilderFactory
    {
        ISearchAttributeBuilder Get(Type type);
    }
}
