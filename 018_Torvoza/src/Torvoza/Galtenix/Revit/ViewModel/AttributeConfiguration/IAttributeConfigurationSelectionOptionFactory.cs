/*
 * Turns persisted attribute configurations into selection options, returning a mutable list that
 * callers may extend.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
	public interface IAttributeConfigurationSelectionOptionFactory
	{
		List<AttributeConfigurationSelectionOption> CreateFromConfigs( IEnumerable<IAttributeConfigurationPersisted> configs );
	}
}
