using System;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM
{
    /// <summary>
    /// Maps an item type to its table, attributes and relations.
    /// </summary>
    public interface IDbItemMapper
    {
        string RelationName { get; }

        /// <summary>
        /// When this value is set, it overrides <see cref="RelationName"/> when items are read.
        /// Used in cases like different Drive tables (ModelView, ParameterData and Parameters)
        /// </summary>
        string ReadRelationName { get; }


        Type TargetType { get; }

        IEnumerable<DbAttributeDefinition> ValueAttributes { get; }

        IEnumerable<IRelatedItemDefinition> RelatedItemDefinitions { get; }

        IEnumerable<IInverseRelatedlItemDefinition> InverseRelatedItemDefinitions { get; }

        IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload();

        DbFilter GetDefaultFilter();

        IEnumerable<Type> GetCustomAttributeHandlerTypes();
    }
}
