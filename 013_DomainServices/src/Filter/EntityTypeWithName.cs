/*
 * Immutable pair of an entity type and a name, both set once in the constructor.
 */
using System;

namespace Domain.Services.Filter
{
    public class EntityTypeWithName
    {
        public EntityTypeWithName(Type entityType, string name)
        {
            EntityType = entityType;
            Name = name;
        }

        public Type EntityType { get; }
        public string Name { get; }
    }
}
