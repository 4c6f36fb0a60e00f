/*
 * Declares a source of filter conditions for the entity Type it exposes, returning either all of
 * them or only those for one attribute definition.
 */
namespace Domain.Services.FilterConditions.Providers {
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using global::System;
    using global::System.Collections.Generic;
    public interface IFilterGroupProvider
    {
        Type EntityType { get; }
        IEnumerable<IFilterCondition> GetFilterConditions();
        IEnumerable<IFilterCondition> GetFilterConditionsFor(IAttributeDefinition forDefinition);
    }
}
