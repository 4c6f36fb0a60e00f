/*
 * Exposes the dependent database attribute definitions as a sequence.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.Attribute
{
    public interface IHasDependentDbAttributeDefinitions
    {
        IEnumerable<DbAttributeDefinition> DependentDefinitions { get; }
    }
}
