/*
 * Creates missing instance shared parameters in the Revit document for the categories of a set of
 * elements. CreateParameters reduces the elements to one entry per category and pairs each
 * persisted configuration with the categories whose sample instance it matches exactly. Inside the
 * caller's transaction wrapper, it then creates parameters for the base configuration over every
 * category unless the base is among the matched configurations. After that, each matched
 * configuration creates parameters over its own categories.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Services
{
	public class CreateMissingParametersInRevitService: ICanCreateMissingSharedParameters
	{
		private readonly IAttributeConfiguration baseConfiguration;
		private readonly IList<IAttributeConfigurationPersisted> allInstanceConfigurations;
		private readonly IRevitCommandData data;

		public CreateMissingParametersInRevitService(IAttributeConfiguration baseConfiguration, IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigurations, IRevitCommandDataWrapper dataWrapper)
		{
			this.baseConfiguration = baseConfiguration;
			this.allInstanceConfigurations = allInstanceConfigurations.EnumeratedAndVerified(nameof(allInstanceConfigurations));

			dataWrapper.ThrowIfNull(nameof(dataWrapper));

			var commandData = dataWrapper.CommandData;
			data = commandData.Verified(nameof(commandData));
		}

		public void CreateParameters(IEnumerable<Element> allInstances, Action<Action> transactionWrapper)
		{
			allInstances = allInstances.EnumeratedAndVerified(nameof(allInstances));
			transactionWrapper = transactionWrapper.Verified(nameof(transactionWrapper));

			// Keeps one element per category id, so each category is tested against the
			// configurations only once; for example, five doors and two walls give two entries.
			var instanceCategories = allInstances.Select(x => new {Instance = new RevitInstance(x), Category = x.Category}).DistinctByOrEmpty(x => x.Category.Id).ToList();

			// Configurations that match none of the categories are dropped and create nothing.
			var applicableConfigurations = allInstanceConfigurations.Select(instanceConfig => new {configuration = instanceConfig, categories = instanceCategories.Where(x => IsApplicable(instanceConfig, x.Instance)).Select(x => x.Category).ToList()}).Where(x => x.categories.Any()).ToList();
			
			// Revit allows document changes only inside a transaction, so all creation runs in the
			// single delegate handed to transactionWrapper.
			transactionWrapper(() =>
			{
				// When no matched configuration equals the base, the base covers every category.
				// When one does equal it, the loop below handles it with only its matched
				// categories, so its parameters are not created twice.
				if (!applicableConfigurations.Any(x => x.configuration.Equals(baseConfiguration)))
					CreateParametersPerConfiguration(baseConfiguration, instanceCategories.Select(x => x.Category));
				
				foreach (var c in applicableConfigurations)
					CreateParametersPerConfiguration(c.configuration, c.categories);
			});
		}

		/// <summary>
		/// Only a configuration for the instance's own category counts (018's twin: MatchesCategoryToItemCategory);
		/// a parent-category match leaves it out.
		/// </summary>
		private static bool IsApplicable(IAttributeConfigurationPersisted configuration, IHaveCategory toInstance)
		{
			return configuration.IsMatch(toInstance) == ConfigMatchType.Exact;
		}

		private void CreateParametersPerConfiguration(IAttributeConfiguration configuration, IEnumerable<Category> categories)
		{
			// Parameters are created once per category for this configuration, and an empty
			// sequence creates nothing.
			foreach (var category in categories)
				configuration.CreateInstanceSharedParameters(category, data.Document);
		}
	}
}
