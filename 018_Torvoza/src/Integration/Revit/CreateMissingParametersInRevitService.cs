/*
 * Adds shared parameters to a Revit document for the categories of the given elements, using the
 * attribute configurations that apply to those categories. CreateParameters reduces the elements
 * to one per category and finds the categories each stored configuration matches. It then runs all
 * parameter creation inside a single call to the caller's transaction wrapper. The base
 * configuration covers every category found, unless it is already among the matching
 * configurations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Infrastructure.Syntax;

namespace Integration.Revit
{
	public class CreateMissingParametersInRevitService : ICanCreateMissingSharedParameters
	{
		private readonly IAttributeConfiguration baseConfiguration;
		private readonly IList<IAttributeConfigurationPersisted> allInstanceConfigurations;
		private readonly IRevitCommandData data;

		public CreateMissingParametersInRevitService(IAttributeConfiguration baseConfiguration,
			IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigurations,
			IRevitCommandData data)
		{
			this.baseConfiguration = baseConfiguration;
			this.allInstanceConfigurations = allInstanceConfigurations.EnumeratedAndVerified("allInstanceConfigurations");
			this.data = data.Verified("data");
		}

		public void CreateParameters(IEnumerable<Element> allInstances, Action<Action> transactionWrapper)
		{
			allInstances = allInstances.EnumeratedAndVerified("allInstances");
			transactionWrapper = transactionWrapper.Verified("transactionWrapper");
			// Keeps one entry per distinct category id as a representative for matching. For
			// example, five walls and two doors give two entries.
			var instanceCategories = allInstances
				.Select(x => new
				{
					Instance = new RevitInstance(x, false),
					x.Category
				}).Distinct(x => x.Category.Id).ToList();
			// Configurations that match none of the found categories are dropped, so each
			// remaining entry has at least one category to create parameters for.
			var applicableConfigurations = allInstanceConfigurations
				.Select(instanceConfig => new
				{
					Configuration = instanceConfig,
					Categories = instanceCategories
						.Where(x => IsApplicable(instanceConfig, x.Instance))
						.Select(x => x.Category)
						.ToList()
				})
				.Where(x => x.Categories.Any())
				.ToList();

			transactionWrapper(() => {
				// If the base configuration is not among the matching ones, it gets parameters for
				// every found category. Otherwise the loop handles it with only its matched
				// categories, so it is not applied twice.
				if (!applicableConfigurations.Any(x => x.Configuration.Equals(baseConfiguration))) {
					CreateParametersPerConfiguration(baseConfiguration, instanceCategories.Select(x => x.Category));
				}
				foreach (var c in applicableConfigurations) {
					CreateParametersPerConfiguration(c.Configuration, c.Categories);
				}
			});
		}

		/// <summary>
		/// A configuration applies only when the match type is a category-to-item-category match.
		/// Any other ConfigMatchType result counts as not applicable.
		/// </summary>
		private static bool IsApplicable(IAttributeConfigurationPersisted configuration, IHaveCategory toInstance)
		{
			return configuration.IsMatch(toInstance) == ConfigMatchType.MatchesCategoryToItemCategory;
		}

		private void CreateParametersPerConfiguration(IAttributeConfiguration configuration, IEnumerable<Category> categories)
		{
			foreach (var c in categories) {
				configuration.CreateInstanceSharedParameters(c, data.Document);
			}
		}
	}
}
