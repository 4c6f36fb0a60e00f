/*
 * Extends the basic attribute factory with what updates need. It adds a key attribute that loads
 * the existing item for the given attributes, and relation attributes resolved through a lookup
 * property chosen by the caller.
 */
namespace Integration.Concepts.Import {
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// Use this to add special import attributes configuration for update
    /// </summary>
    public interface IImportAttributeFactoryForUpdate : IImportAttributeFactory {
        ImportAttribute GetKeyUpdateAttribute(DbAttributeDefinition keyDef, IEnumerable<AttributeDefinition> attributesToUpdate);
        IImportAttribute GetRelationWithCustomLookup<TRelated, TLookupPropertyDataType>(AttributeDefinition relationAttribute, Expression<System.Func<TRelated, TLookupPropertyDataType>> lookupPropertyLambda) where TRelated : DbParametricItem, new();
    }
}
