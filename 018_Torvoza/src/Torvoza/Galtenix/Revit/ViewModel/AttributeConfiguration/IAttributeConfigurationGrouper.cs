/*
 * Splits persisted attribute configurations into category groups, each able to offer its own
 * selection options.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
	public interface IAttributeConfigurationGrouper
	{
		IEnumerable<AttributeConfigurationCategoryGroup> CreateGroups( IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations );
	}
}
