/*
 * Builds a CategoriesProvider from three delegates over the Revit command data, the configuration
 * builder and an optional configuration group. Nothing is read here: each delegate runs only when
 * the provider first needs its data.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
    public class CategoriesProviderFactory
    {
        public static IFamilyCategoriesProvider Create(IRevitCommandData data, IAttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, Maybe<ICategoryConfigurationGroup> attributeGroup)
        {
            var getAllCategories = new GetAllCategories(() =>
            {
                // Each top-level category is created with both Maybe arguments empty, so it has no
                // parent and passes the parent check in CategoriesProvider.
                return RevitExternalArticleAttributeManager.GetAllCategories(data)
                                       .Select(x => CategoryReadFactory.Create(x, default(Maybe<CategoryRead>), default(Maybe<CategoryRead>)));
            });

            var getAllConfigurationIdentifiers = new GetAllConfigurationIdentifiers(() => SelectIdentifiers(builder.AllConfigurations(externalAttributeManager)));

            // With no group, the current group identifiers are empty: nothing is preselected, and
            // enablement depends only on other configurations' claims.
            var getCurrentGroupIdentifiers = new GetCurrentGroupIdentifiers(() => SelectIdentifiers(attributeGroup.Take(g => g.AllConfigurations.IgnoreNulls()).Else(Enumerable.Empty<IAttributeConfigurationPersisted>)));

            return new CategoriesProvider(getAllCategories, getAllConfigurationIdentifiers, getCurrentGroupIdentifiers);
        }

        /// <summary>
        /// Flattens the ApplicableTo identifiers of every configuration, skipping configurations
        /// whose ApplicableTo is null. It keeps one identifier per Key, so two configurations
        /// naming the same category count once.
        /// </summary>
        private static IEnumerable<IIdentifier> SelectIdentifiers(IEnumerable<IAttributeConfigurationPersisted> configurations)
        {
            return configurations
                    .Select(c => c.ApplicableTo)
                    .IgnoreNulls()
                    .SelectMany(g => g)
                    .Distinct(x => x.Key);
        }
    }
}
