/*
 * Holds a saved, named filter with its owner and shared flag, and resolves an entity type name to
 * its CLR type. Only "Article" is recognised; any other name throws ArgumentException carrying
 * that name.
 */
using System;
using Infrastructure.ORM;

namespace Domain
{
    public class FilterDefinition : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// FilterDefinitionMapper does not persist this; only EntityTypeName is stored, and
        /// GetTypeForEntityType can derive the type from it.
        /// </summary>
        public Type EntityType { get; set; }

        public string EntityTypeName { get; set; }

        public string Definition { get; set; }

        public bool Shared { get; set; }

        public GaltenixUser User { get; set; }
    }

    public static class FilterDefinitionEntityTypes
    {
        public static Type GetTypeForEntityType(string entityType)
        {
            switch (entityType)
            {
                case "Article":
                    return typeof(Article);
                default:
                    throw new ArgumentException(entityType);
            }
        }
    }
}
