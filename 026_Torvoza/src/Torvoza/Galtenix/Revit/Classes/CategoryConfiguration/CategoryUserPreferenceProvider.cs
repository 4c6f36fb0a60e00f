/*
 * Looks up a user's preferred attribute configuration for a categorized item from registry values.
 * Values under the item's key path are filtered by a "revitplugin-" prefix followed by the item
 * type. The first value whose name contains the item identifier is chosen, falling back to the
 * parent category for subcategories. Its name and data are then matched against the candidate
 * configurations. The class holds no state beyond its two injected services.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Registry;
using Infrastructure.Framework.Execution;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    [Singleton]
    public class CategoryUserPreferenceProvider : ICategoryUserPreferenceProvider
    {
        private readonly ICategoryRegistryKeyGenerator keyGenerator;
        private readonly IRegistryProvider registryProvider;

        public CategoryUserPreferenceProvider(ICategoryRegistryKeyGenerator keyGenerator, IRegistryProvider registryProvider)
        {
            this.keyGenerator = keyGenerator;
            this.registryProvider = registryProvider;
        }

        public Maybe<IAttributeConfigurationPersisted> GetClosestMatchingUserDefault(IHaveCategory externalItem, IEnumerable<IAttributeConfigurationPersisted> collectionToSearch)
        {
            var allValuesInThePath = RegistryValuesRelevantTo(externalItem).ToList();

            var bestMatchingRegistryEntry = RegistryValueMatchingIdentifier(allValuesInThePath, ItemIdentifier(externalItem))
                .OrMaybe(() => ParentItemIdentifier(externalItem).TakeMaybe(identifier => RegistryValueMatchingIdentifier(allValuesInThePath, identifier)));

            return bestMatchingRegistryEntry
                .TakeMaybe(registryEntry => ConfigurationMatchingRegistryEntry(collectionToSearch, registryEntry));
        }

        private static Maybe<RegistryEntry> RegistryValueMatchingIdentifier(IEnumerable<RegistryEntry> registryValues, string identifier)
        {
            // The value name is split on "-", "_" and ", " and one segment must equal the
            // identifier exactly. Because "#" is not a separator, a name containing "Walls#Finish"
            // matches the subcategory identifier "Walls#Finish" as a single segment.
            return registryValues.FirstOrNothing(registryEntry => registryEntry.ValueName.Split(new[] { "-", "_", ", " }, System.StringSplitOptions.None).Contains(identifier));
        }

        private static string ItemIdentifier(IHaveCategory externalItem)
        {
            // For subcategories, the identifier joins the parent and child names with "#".
            // Top-level categories use just the category name.
            return externalItem.IsCategorySubCategory ? $"{externalItem.ParentCategoryName}#{externalItem.CategoryName}" : externalItem.CategoryName;
        }

        private static Maybe<string> ParentItemIdentifier(IHaveCategory externalItem)
        {
            return externalItem.IsCategorySubCategory ? Maybe.AThing(externalItem.ParentCategoryName) : Maybe<string>.Nothing;
        }

        private Maybe<IAttributeConfigurationPersisted> ConfigurationMatchingRegistryEntry(IEnumerable<IAttributeConfigurationPersisted> allConfigurations, RegistryEntry matchingEntry)
        {
            // A configuration qualifies only if its generated registry key equals the value name
            // and its Name equals the stored value. Both comparisons are case-sensitive
            // invariant-culture comparisons, and the first configuration in the collection that
            // qualifies wins.
            return allConfigurations
                .FirstOrNothing(attributeConfiguration => keyGenerator.GenerateKeyFor(attributeConfiguration).RegistryKey.Equals(matchingEntry.ValueName, System.StringComparison.InvariantCulture) && string.Equals(attributeConfiguration.Name, matchingEntry.Value, System.StringComparison.InvariantCulture));
        }

        private IEnumerable<RegistryEntry> RegistryValuesRelevantTo(IHaveCategory externalItem)
        {
            var keyPath = keyGenerator.GetPathFor(externalItem);
            var revitPluginEntries = registryProvider.GetKeyValueNames(keyPath);
            // The prefix check is case-sensitive, and the list is materialized so the caller can
            // search it twice, once for the item and once for its parent.
            var revitPluginEntriesForType = revitPluginEntries
                .Where(x => x.ValueName.StartsWith($"revitplugin-{externalItem.Type}", System.StringComparison.InvariantCulture)).ToList();

            return revitPluginEntriesForType;
        }
    }
}
