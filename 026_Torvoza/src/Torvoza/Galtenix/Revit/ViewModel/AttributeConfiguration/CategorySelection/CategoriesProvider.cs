/*
 * Builds the tree of FamilyCategoryViewModel items for the category selection dialog. It compares
 * each category, recursively including subcategories, against two identifier sets: all
 * configuration identifiers and those of the current group. The three delegates run lazily on
 * first access, and their results are cached as lists, so every later read returns the same
 * objects.
 */
using System.Collections;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Helpers;
    using Infrastructure.Syntax;
    using Infrastructure.Extensions;

    using ICategoryConfigurationGroup = Torvoza.Galtenix.Addins.Syncing.ICategoryConfigurationGroup;

    public class CategoriesProvider : IFamilyCategoriesProvider
    {
        private readonly GetAllCategories getAllCategories;

        private readonly GetAllConfigurationIdentifiers getAllConfigurationIdentifiers;

        private readonly GetCurrentGroupIdentifiers getCurrentGroupIdentifiers;

        /// <summary>
        /// Filled on the first ViewModels read and never rebuilt, so later changes in the sources
        /// are not picked up.
        /// </summary>
        private IList<FamilyCategoryViewModel> viewModels;

        private IList<Integration.Concepts.IIdentifier> allConfigurationIdentifiers;

        private IList<Integration.Concepts.IIdentifier> currentGroupConfigurationIdentifiers;

        public CategoriesProvider(
            GetAllCategories getAllCategories, 
            GetAllConfigurationIdentifiers getAllConfigurationIdentifiers,
            GetCurrentGroupIdentifiers getCurrentGroupIdentifiers)
        {
            this.getAllCategories = getAllCategories;
            this.getAllConfigurationIdentifiers = getAllConfigurationIdentifiers;
            this.getCurrentGroupIdentifiers = getCurrentGroupIdentifiers;
        }

        /// <summary>
        /// ToList materialises the tree once; without it each enumeration would build new view
        /// model instances.
        /// </summary>
        public IEnumerable<FamilyCategoryViewModel> ViewModels => this.viewModels ?? (this.viewModels = this.BuildViewModels().ToList());


        private IEnumerable<Integration.Concepts.IIdentifier> AllConfigurationIdentifiers => this.allConfigurationIdentifiers ?? (this.allConfigurationIdentifiers = this.getAllConfigurationIdentifiers().ToList());

        private IEnumerable<Integration.Concepts.IIdentifier> CurrentGroupConfigurationIdentifiers => this.currentGroupConfigurationIdentifiers ?? (this.currentGroupConfigurationIdentifiers = this.getCurrentGroupIdentifiers().ToList());

        private IEnumerable<FamilyCategoryViewModel> BuildViewModels()
        {
            var categoryReads = this.getAllCategories();

            return categoryReads.Select(category => this.BuildViewModel(category));
        }

        private FamilyCategoryViewModel BuildViewModel(Torvoza.Galtenix.Revit.Classes.CategoryRead category)
        {
            // Identifiers are matched by Key alone.
            var comparer = GenericEqualityComparer.Create<Integration.Concepts.IIdentifier>(
                x => x.Key
                );

            // Identifiers configured outside the current group. This list is recomputed for every
            // category and subcategory visited.
            var remainingConfigurations =
                this.AllConfigurationIdentifiers.Except(
                    this.CurrentGroupConfigurationIdentifiers,
                    comparer).ToList();

            var selected = this.CurrentGroupConfigurationIdentifiers.Contains(category.GetIdentifier(), comparer);

            // True when the category is selected. It is also true when all three of these hold: it
            // is not configured outside the current group, none of its direct subcategories appear
            // in any configuration, and its parent is either absent or not configured. For
            // example, an unconfigured top-level category with unconfigured subcategories gives
            // true. A category configured only in another group gives false.
            var inOtherGroup = selected
                               ||
                               (
                               remainingConfigurations
                               .Contains(category.GetIdentifier(), comparer) == false
                               &&
                               category.SubCategories
                               .Any(
                                   subCategory => this.AllConfigurationIdentifiers
                                       .Contains(subCategory.GetIdentifier(), comparer)) == false
                               &&
                               category.Parent
                               .Take(
                                   parentCategory => this.AllConfigurationIdentifiers
                                       .Contains(parentCategory.GetIdentifier(), comparer))
                               .Else(
                                   () => false
                                   ) == false);

            var result =
                new FamilyCategoryViewModel(
                    category.SubCategories.Select(subCategory => this.BuildViewModel(subCategory)),
                    inOtherGroup,
                    selected)
                {
                    Category = category
                };

            return result;
        }
    }
}
