/*
 * Immutable pair of a type and its display name, both fixed at construction.
 */
using System;

namespace Desktop.Common.Search
{
    public class EntityTypeViewModel
    {
        public EntityTypeViewModel(Type entityType, string name)
        {
            EntityType = entityType;
            Name = name;
        }

        public Type EntityType { get; }

        public string Name { get; }
    }
}
