/*
 * Resolves a cell to an item of type T by querying the database on the entity's single key each
 * time Convert is called, with no caching. The constructor reads the key from the builder's mapper
 * and throws unless there is exactly one key. An optional filter is combined with the key filter
 * on every lookup, so items outside that filter are reported as not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.ValueConverters
{
    public sealed class IdToItemSimpleDbLookupConverter<T> : IImportValueConverter where T : DbParametricItem, new()
    {
        private readonly DbAttributeDefinition lookupDefinition;
        private readonly IDbItemBuilder<T> builder;
        private readonly DbFilter alwaysApplyFilter;
        private readonly string labelDescriptor;
        
        public IdToItemSimpleDbLookupConverter(IDbItemBuilder<T> builder, string relationDescriptor, DbFilter alwaysApplyFilter = null)
        {
            this.builder = builder;
            this.alwaysApplyFilter = alwaysApplyFilter;

            IReadOnlyCollection<DbAttributeDefinition> keys = builder.Mapper.GetKeys();
            if (keys.Count != 1)
            {
                throw new ArgumentException($"{typeof(IdToItemSimpleDbLookupConverter<>)} is only supported for entities with exact 1 key. {typeof(T)} has {keys.Count}");
            }

            this.lookupDefinition = keys.First();
            labelDescriptor = relationDescriptor + " (" + this.lookupDefinition.Label + ")";
        }
        
        public ValidationResult Convert(object idToLookup)
        {
            // Values DBUtil treats as empty give a null result with no error.
            if (DBUtil.IsValueEmpty(idToLookup))
            {
                return new ValidationResult(null);
            }

            DbFilter idFilter = new DbFilter(new DbFilterAttribute(lookupDefinition, idToLookup));
            DbFilter onIdalwaysApplyFilter = DbFilter.And(idFilter, alwaysApplyFilter);
            // Only the first row is used; several matches raise no duplicate error.
            T foundItem = builder.Filter(onIdalwaysApplyFilter).Get().FirstOrDefault();

            if (foundItem != null)
            {
                return new ValidationResult(foundItem);
            }

            return new ValidationResult(null, new ValueValidationError(idToLookup,Language.GetLang("LANG_NO_MATCHING_OBJECT"), labelDescriptor));
        }
    }
}
