/*
 * Supplies attribute descriptors for the search columns of an entity type. The default descriptors
 * come from that type's search column builder and are cached per type. Requested definitions not
 * already among them are resolved through the item property mapper and appended when non-null. The
 * second method maps each requested definition to a descriptor, and the mapping starts only when
 * its result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Caching;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Desktop.Common.Filter
{
	public class SearchColumnDefinitionBuilder : ISearchColumnDefinitionBuilder
	{
		private readonly ISearchColumnBuilderFactory searchColumnBuilderFactory;
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
		/// <summary>
		/// Keyed by entity type, so the search column builder runs once per type.
		/// </summary>
		private readonly NamedCache<Type, IList<IAttributeDescriptor>> definitionsDictionary = new NamedCache<Type, IList<IAttributeDescriptor>>();

		public SearchColumnDefinitionBuilder(ISearchColumnBuilderFactory searchColumnBuilderFactory,
			IItemPropertyMapperFactory itemPropertyMapperFactory)
		{
			this.searchColumnBuilderFactory = searchColumnBuilderFactory;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
		}

		public IList<IAttributeDescriptor> GetDefaultSearchColumnDefinitions(Type entityType,
			IEnumerable<AttributeDefinition> includeDefinitions)
		{
			var attributes = definitionsDictionary.GetOrAdd(entityType, DoGetColumnDefinitions).AsList();

			// The filter is lazy and compares each requested definition with the descriptors'
			// Attribute values, so each check also sees descriptors appended earlier in this loop.
			var missingDescriptors = includeDefinitions
				.Where(x => attributes.Select(attr => attr.Attribute).Contains(x) == false);
			foreach (var def in missingDescriptors)
			{
				var descriptor = GetDescriptorForDefinition(entityType, def);
				// Definitions the mapper cannot describe are skipped.
				if (descriptor != null)
					attributes.Add(descriptor);
			}

			return attributes;
		}

		public IEnumerable<IAttributeDescriptor> GetAttributeDescriptors(Type entityType,
			IEnumerable<AttributeDefinition> includeDefinitions)
		{
			// This is an iterator, so the mapper is fetched only when enumeration starts. Null
			// descriptors are yielded as they come, with no check.
			var mapperDescriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(itemPropertyMapperFactory.Get(entityType));
			foreach (var attribute in includeDefinitions)
			{
				yield return mapperDescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(attribute);
			}
		}

		private IList<IAttributeDescriptor> DoGetColumnDefinitions(Type entityType)
		{
			// Called only on a cache miss, for the first request for a type.
			return searchColumnBuilderFactory
				.Get(entityType)
				.GetSearchColumnDescriptors()
				.AsList();
		}

		private IAttributeDescriptor GetDescriptorForDefinition(Type entityType, AttributeDefinition def)
		{
			return ItemPropertyMapperAttributeDescriptorBuilder.Create(itemPropertyMapperFactory.Get(entityType)).GetAttributeDescriptorForAttributeDefinition(def);
		}
	}
}
