/*
 * Contract for one labelled group of attribute configurations sharing a category set: it holds the
 * selectable options and the one currently chosen, and accepts further persisted configurations.
 * IsLast flags the group's position among its siblings.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
	public interface IAttributeConfigurationCategoryGroup
	{
		string Label { get; }

		bool IsLast { get; }
		IEnumerable<AttributeConfigurationSelectionOption> Options { get; }
		ICategoryConfigurationGroup CategoryConfigurationGroup { get; }
		AttributeConfigurationSelectionOption CurrentSelectionOption { get; set; }
		IIdentifierCollection CategoryIdentifiers { get; }
		/// <summary>
		/// Adds a persisted configuration to this group.
		/// </summary>
		void AddAttributeConfiguration( IAttributeConfigurationPersisted attributeConfiguration );
	}
}
