/*
 * Caches the search-editor attribute list per entity type. The first request creates a mapper for
 * the type and filters its columns through ItemPropertyMapperSearchColumnBuilder, and later
 * requests reuse the stored result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Filter.ViewModels
{
    public class SearchColumnDefinitionBuilder: ISearchColumnDefinitionBuilder
    {
        /// <summary>
        /// Keyed by entity type. An entry is added only once, on the first request for that type.
        /// </summary>
        private readonly Dictionary<Type, IList<IAttributeDescriptor>> definitionsDictionary;

        public SearchColumnDefinitionBuilder()
        {
            definitionsDictionary = new Dictionary<Type, IList<IAttributeDescriptor>>();
        }

        public IList<IAttributeDescriptor> GetColumnDefinitions(Type entityType)
        {
            // Later calls for a type return the same list object, so a change one caller makes to
            // it is seen by the next.
            if (definitionsDictionary.ContainsKey(entityType))
            {
                return definitionsDictionary[entityType];
            }
            var mapper = ItemPropertyMapperFactory.Create(entityType);
            var columnBuilder = new ItemPropertyMapperSearchColumnBuilder(mapper);
            var attributeDescriptors = columnBuilder.GetAllAttributeDescriptorsForSearchEditor().ToList();
            definitionsDictionary.Add(entityType, attributeDescriptors);
            return attributeDescriptors;
        }
    }
}
