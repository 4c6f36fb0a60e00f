/*
 * Builds the category tree shown in the selection dialog from three supplied delegates. A category
 * is marked selected when the current group already holds its identifier. It is enabled when
 * selected, or when neither it, any direct subcategory nor its parent is claimed by a
 * configuration. Delegate results are cached on first use, so each delegate runs at most once per
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Helpers;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
    public class CategoriesProvider : IFamilyCategoriesProvider
    {
        private readonly GetAllCategories getAllCategories;
        private readonly GetAllConfigurationIdentifiers getAllConfigurationIdentifiers;
        private readonly GetCurrentGroupIdentifiers getCurrentGroupIdentifiers;

        private IList<FamilyCategoryViewModel> viewModels;
        private IList<IIdentifier> allConfigurationIdentifiers;
        private IList<IIdentifier> currentGroupConfigurationIdentifiers;

        public CategoriesProvider(GetAllCategories getAllCategories, GetAllConfigurationIdentifiers getAllConfigurationIdentifiers, GetCurrentGroupIdentifiers getCurrentGroupIdentifiers)
        {
            this.getAllCategories = getAllCategories;
            this.getAllConfigurationIdentifiers = getAllConfigurationIdentifiers;
            this.getCurrentGroupIdentifiers = getCurrentGroupIdentifiers;
        }

        /// <summary>
        /// ToList fixes the built tree, so repeated reads return the same view model instances
        /// instead of rebuilding them.
        /// </summary>
        public IEnumerable<FamilyCategoryViewModel> ViewModels { get { return viewModels ?? (viewModels = BuildViewModels().ToList()); } }

        private IEnumerable<IIdentifier> AllConfigurationIdentifiers { get { return allConfigurationIdentifiers ?? (allConfigurationIdentifiers = getAllConfigurationIdentifiers().ToList()); } }
        private IEnumerable<IIdentifier> CurrentGroupConfigurationIdentifiers { get { return currentGroupConfigurationIdentifiers ?? (currentGroupConfigurationIdentifiers = getCurrentGroupIdentifiers().ToList()); } }

        private IEnumerable<FamilyCategoryViewModel> BuildViewModels()
        {
            IEnumerable<CategoryRead> categories = getAllCategories();
            return categories.Select(category => BuildViewModel(category));
        }

        private FamilyCategoryViewModel BuildViewModel(CategoryRead category)
        {
            var comparer = new GenericEqualityComparer<IIdentifier>(x => x.Key);

            // Identifiers held by configurations outside the current group, compared by Key only.
            // This is recomputed for every category, including each recursive subcategory call.
            var allowedSubCategories = AllConfigurationIdentifiers
                .Except(CurrentGroupConfigurationIdentifiers, comparer).ToList();

            bool isSelected = CurrentGroupConfigurationIdentifiers.Contains(category.GetIdentifier(), comparer);
            // The subcategory and parent checks use all configurations, current group included. So
            // if the group holds X/Y but not X, then X is disabled, because its subcategory is
            // claimed. Y stays enabled because it is selected. A category with no parent passes
            // the parent check through Else(false).
            bool isEnabled = isSelected || ((!allowedSubCategories.Contains(category.GetIdentifier(), comparer)
                                             && !category.SubCategories.Any(subCategory => AllConfigurationIdentifiers.Contains(subCategory.GetIdentifier(), comparer))
                                             && !(category.Parent.Take(parentCategory => AllConfigurationIdentifiers.Contains(parentCategory.GetIdentifier(), comparer)).Else(() => false))));

            // Subcategories recurse through the same rules, so every level gets its own enabled
            // and selected state.
            return new FamilyCategoryViewModel(category.SubCategories.Select(subCategory => BuildViewModel(subCategory)), isEnabled, isSelected) { Category = category };
        }
    }
}
