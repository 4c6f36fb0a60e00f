/*
 * Works out which database attribute definitions must be loaded for a set of persisted
 * configurations, optionally narrowed by an explicit user choice.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
	public interface ICanGetConfigAttributesToLoad
	{
		IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad( IEnumerable<IAttributeConfigurationPersisted> configurations );
		/// <summary>
		/// Overload taking a Maybe, so callers can state either an explicit single-sync selection
		/// or none.
		/// </summary>
		IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad( IEnumerable<IAttributeConfigurationPersisted> configurations, Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations );
	}
}
