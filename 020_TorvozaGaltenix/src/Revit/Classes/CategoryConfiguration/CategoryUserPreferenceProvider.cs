/*
 * Finds a user's stored default attribute configuration for a categorized item among registry
 * values. Values are read from the path the key generator gives for the item and kept only when
 * their name starts with "revitplugin-" plus the item type. An entry is chosen by finding the
 * item's identifier as a whole token of the value name, falling back to the parent category for
 * subcategories. The result is the first configuration whose generated registry key equals that
 * value name and whose Name equals the stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Execution;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    [Singleton]
    public class CategoryUserPreferenceProvider : ICategoryUserPreferenceProvider
    {
        private readonly ICategoryRegistryKeyGenerator keyGenerator;
        private readonly IRegistryProvider registryProvider;

        public CategoryUserPreferenceProvider(ICategoryRegistryKeyGenerator keyGenerator,
            IRegistryProvider registryProvider)
        {
            this.keyGenerator = keyGenerator;
            this.registryProvider = registryProvider;
        }

        public Maybe<IAttributeConfigurationPersisted> GetClosestMatchingUserDefault(IHaveCategory externalItem,
            IEnumerable<IAttributeConfigurationPersisted> collectionToSearch)
        {
            var allValuesInThePath = RegistryValuesRelevantTo(externalItem).ToList();

            // The exact identifier is tried first. Only a subcategory has a parent fallback, so a
            // top-level category with no matching entry yields Nothing.
            var valueMatch = RegistryValueMatchingIdentifier(allValuesInThePath, ItemIdentifier(externalItem))
                .OrMaybe(() => ParentItemIdentifier(externalItem)
                    .TakeMaybe(identifier => RegistryValueMatchingIdentifier(allValuesInThePath, identifier)));

            return valueMatch
                .TakeMaybe(registryEntry =>
                    ConfigurationMatchingRegistryEntry(collectionToSearch, registryEntry));
        }

        private Maybe<IAttributeConfigurationPersisted> ConfigurationMatchingRegistryEntry(
            IEnumerable<IAttributeConfigurationPersisted> allConfigurations, RegistryEntry matchingEntry)
        {
            // Both comparisons use the invariant culture and are case-sensitive, so a
            // configuration whose Name differs from the stored value in any way, including case,
            // is not returned.
            return allConfigurations
                .FirstOrNothing(attributeConfiguration =>
                    keyGenerator.GenerateKeyFor(attributeConfiguration).RegistryKey.Equals(matchingEntry.ValueName,
                        StringComparison.InvariantCulture)
                    && string.Equals(attributeConfiguration.Name, matchingEntry.Value,
                        StringComparison.InvariantCulture));
        }

        private IEnumerable<RegistryEntry> RegistryValuesRelevantTo(IHaveCategory externalItem)
        {
            var path = keyGenerator.GetPathFor(externalItem);
            var fromProvider = registryProvider.GetKeyValueNames(path);

            // Entries stored for other item types under the same path are dropped here, before any
            // identifier matching.
            var forCurrentItemType = fromProvider
                .Where(x =>
                    x.ValueName.StartsWith(string.Format("revitplugin-{0}",
                        externalItem.Type))).ToList();

            return forCurrentItemType;
        }

        private static Maybe<RegistryEntry> RegistryValueMatchingIdentifier(IEnumerable<RegistryEntry> registryValues,
            string identifier)
        {
            // Matching is on whole tokens after splitting on "-", "_" and ", ". "#" is not a
            // separator, so with parent P and category C the identifier "P#C" matches a value
            // named "revitplugin-T-P#C" but not "revitplugin-T-C". The first qualifying entry
            // wins.
            return registryValues
                .FirstOrNothing(
                    registryEntry => registryEntry.ValueName.Split(new[] {"-", "_", ", "}, StringSplitOptions.None)
                        .Contains(identifier));
        }

        /// <summary>
        /// Subcategories are identified as the parent name, "#", then the category name; top-level
        /// categories are identified by their name alone.
        /// </summary>
        private static string ItemIdentifier(IHaveCategory externalItem)
        {
            return externalItem.IsCategorySubCategory
                ? externalItem.ParentCategoryName + "#" +
                  externalItem.CategoryName
                : externalItem.CategoryName;
        }

        private static Maybe<string> ParentItemIdentifier(IHaveCategory externalItem)
        {
            return externalItem.IsCategorySubCategory
                ? externalItem.ParentCategoryName.AThing()
                : Maybe<string>.Nothing;
        }
    }
}
