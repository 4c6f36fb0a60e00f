/*
 * Declares creation of the filter conditions for one attribute definition and entity Type, as a
 * sequence of zero or more.
 */
namespace Domain.Services.FilterConditions.Providers {
    using Infrastructure.ORM.Attribute;

    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IFilterConditionFactory {
        IEnumerable<IFilterCondition> CreateFor(AttributeDefinition def, Type type);
    }
}
