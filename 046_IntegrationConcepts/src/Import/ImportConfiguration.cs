/*
 * Holds the column-to-attribute pairs of one import, which the importer walks in order for each
 * row.
 */
using Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import
{
	public sealed class ImportConfiguration
	{
		public ImportConfiguration(IEnumerable<ImportConfigurationElement> elements)
		{
			Elements = elements;
		}
		public IEnumerable<ImportConfigurationElement> Elements { get; }
		/// <summary>
		/// Projected lazily, so each enumeration reads Elements as it is at that moment.
		/// </summary>
		public IEnumerable<AttributeDefinition> ElementAttributeDefinitions => Elements.Select(e => e.ImportAttribute.AttributeDefinition);
		public void Clear()
		{
			// Each element's import attribute clears its own state.
			Elements.ForEach(element => element.ImportAttribute.Clear());
		}
	}
}
