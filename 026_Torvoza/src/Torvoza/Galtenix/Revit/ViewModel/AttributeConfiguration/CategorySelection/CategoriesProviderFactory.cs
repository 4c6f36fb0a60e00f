/*
 * Builds a CategoriesProvider from three deferred queries: the Revit categories of the document,
 * the applicable identifiers of every configuration the builder knows, and those of the optional
 * current group. The lambdas only capture their arguments, so nothing is read until the provider
 * first asks for it.
 */
namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Extensions;
    using Infrastructure.Syntax;

    using Integration.Concepts;
    using Integration.Concepts.Configurations;

    using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
    using Torvoza.Galtenix.Revit.Classes;

    using ICategoryConfigurationGroup = Torvoza.Galtenix.Addins.Syncing.ICategoryConfigurationGroup;

    public static class CategoriesProviderFactory
    {
        public static IFamilyCategoriesProvider Create(
            IRevitCommandData data,
            IAttributeConfigurationBuilderWrite builder, 
            IExternalAttributeManager externalAttributeManager,
            Infrastructure.Syntax.Maybe<Addins.Syncing.ICategoryConfigurationGroup> attributeGroup)
        {
            // Each Revit category is wrapped with default Maybe values for both CategoryRead
            // arguments.
            GetAllCategories getAllCategories = () => RevitExternalArticleAttributeManager.GetAllCategories(data).Select(x => CategoryReadFactory.Create(x, default(Infrastructure.Syntax.Maybe<CategoryRead>), default(Infrastructure.Syntax.Maybe<CategoryRead>)));
            GetAllConfigurationIdentifiers getAllConfigurationIdentifiers = () => SelectIdentifiers(builder.AllConfigurations(externalAttributeManager));
            // With no group present the Else branch yields an empty sequence, so no category
            // starts out selected; IgnoreNulls drops null configurations.
            GetCurrentGroupIdentifiers getCurrentGroupIdentifiers = () => SelectIdentifiers(attributeGroup.Take(g => g.AllConfigurations.IgnoreNulls()).Else(() => Enumerable.Empty<Integration.Concepts.Configurations.IAttributeConfigurationPersisted>()));

            return
                new CategoriesProvider(
                    getAllCategories,
                    getAllConfigurationIdentifiers,
                    getCurrentGroupIdentifiers);
        }

        /// <summary>
        /// Flattens every configuration's ApplicableTo collection, skipping null collections, and
        /// keeps one identifier per Key. For example, two configurations both applicable to Key
        /// "Walls" produce one identifier.
        /// </summary>
        private static IEnumerable<IIdentifier> SelectIdentifiers(IEnumerable<IAttributeConfigurationPersisted> configurations)
        {
            return configurations
                .Select(c => c.ApplicableTo).IgnoreNulls()
                .SelectMany(g => g)
                .DistinctByOrEmpty(x => x.Key);
        }
    }
}
