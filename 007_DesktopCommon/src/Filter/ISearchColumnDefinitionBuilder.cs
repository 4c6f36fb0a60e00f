/*
 * Builds attribute descriptors for an entity type's search columns. It returns either the default
 * list or all descriptors, and each method takes extra attribute definitions to include.
 */
namespace Desktop.Common.Filter
{
	using System;
	using System.Collections.Generic;
	using Domain.DynGui;
	using Infrastructure.ORM.Attribute;

	public interface ISearchColumnDefinitionBuilder
	{
		IList<IAttributeDescriptor> GetDefaultSearchColumnDefinitions(Type entityType, IEnumerable<AttributeDefinition> includeDefinitions);
		IEnumerable<IAttributeDescriptor> GetAttributeDescriptors(Type entityType, IEnumerable<AttributeDefinition> includeDefinitions);
	}
}
