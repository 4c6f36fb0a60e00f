/*
 * Pairs database items with external elements by the string form of their key values, placing
 * every item in one bucket of a SyncMatchResult. Each input is first indexed by key in a single
 * pass, with empty and repeated keys set aside; only then are the two indexes joined. In
 * one-to-many mode, external elements that share a key form one group linked to a single database
 * item instead of being reported as duplicates.
 */
namespace Integration.Concepts.Syncing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.AvailabilityRules;

    using Integration.Concepts.Model;

    public class Matcher<TExternalElement, TDbItem> : IMatcher<TExternalElement, TDbItem>
        where TExternalElement : IExternalItem
        where TDbItem : IParametricItemRead
    {
        private readonly IAttributeConfiguration config;

        public Matcher(IAttributeConfiguration config)
        {
            this.config = config;
        }

        /// <summary>
        /// Pairs the items on the key attribute pair of the configuration. Reads keys only; writes nothing.
        /// </summary>
        public SyncMatchResult<TExternalElement, TDbItem> Match(IEnumerable<TDbItem> galtenixItems, IEnumerable<TExternalElement> externalElements, bool oneToMany = false)
        {
            var result = new SyncMatchResult<TExternalElement, TDbItem>();

            // Keys are compared ordinally by the default string comparer, so "A" and "a" are
            // different keys.
            var galtenixKeyItems = new Dictionary<string, TDbItem>();
            // Keys seen twice or more, so a third item with the key is known after it left the dictionary.
            var duplicateKeys = new HashSet<string>();
            var externalElementKeyItems = new Dictionary<string, TExternalElement>();
            var duplicateExternalKeys = new HashSet<string>();
            var oneToManyKeyItems = new Dictionary<string, List<TExternalElement>>();

            if (galtenixItems != null)
                foreach (var item in galtenixItems)
                {
                    // Convert.ToString turns a null value into an empty string, which puts the
                    // item in the empty-key bucket.
                    var key = Convert.ToString(item.GetValue(config.GaltenixAttributeKeyDefinition));

                    if (string.IsNullOrWhiteSpace(key)) result.EmptyKeyParameterItemsGaltenix.Add(item);
                    else if (duplicateKeys.Contains(key)) result.DuplicateGaltenix.Add(item);
                    else if (galtenixKeyItems.TryGetValue(key, out var duplicate))
                    {
                        // On the second sighting, both items go to DuplicateGaltenix and the key
                        // leaves the dictionary, so neither can be linked. Example: keys A, A, A
                        // put all three items in DuplicateGaltenix, the third one through
                        // duplicateKeys.
                        galtenixKeyItems.Remove(key);
                        duplicateKeys.Add(key);
                        result.DuplicateGaltenix.Add(item);
                        result.DuplicateGaltenix.Add(duplicate);
                    }
                    else galtenixKeyItems.Add(key, item);
                }

            if (externalElements != null)
                foreach (var item in externalElements)
                {
                    // An element without the key parameter is told apart from one whose key is empty.
                    if (!item.IsKeyParamDefined)
                    {
                        result.MissingKeyParameterItemsExternalApplication.Add(item);
                        continue;
                    }

                    // The null-conditional handles a missing value for the key attribute, giving a
                    // null key that counts as empty.
                    var key = item.GetElementValue(config.ExternalAttributeKeyDefinition)?.StringValue;

                    if (string.IsNullOrWhiteSpace(key)) result.EmptyKeyParameterItemsExternalApplication.Add(item);
                    else if (oneToMany)
                    {
                        if (oneToManyKeyItems.TryGetValue(key, out var group)) group.Add(item);
                        else oneToManyKeyItems.Add(key, new List<TExternalElement> { item });
                    }
                    else if (duplicateExternalKeys.Contains(key)) result.DuplicateExternalApplication.Add(item);
                    else if (externalElementKeyItems.TryGetValue(key, out var duplicate))
                    {
                        externalElementKeyItems.Remove(key);
                        duplicateExternalKeys.Add(key);
                        result.DuplicateExternalApplication.Add(item);
                        result.DuplicateExternalApplication.Add(duplicate);
                    }
                    else externalElementKeyItems.Add(key, item);
                }

            // Linked keys, so the external side does not report them as unmatched too.
            var matched = new HashSet<string>();
            if (oneToMany)
            {
                foreach (var galtenixKeyItem in galtenixKeyItems)
                {
                    if (oneToManyKeyItems.TryGetValue(galtenixKeyItem.Key, out var group))
                    {
                        // State is set in the initializer before ExternalElements is assigned,
                        // because that setter throws for any state that is not one-to-many.
                        var link = new LinkedItemBase<TExternalElement, TDbItem> { GaltenixItem = galtenixKeyItem.Value, State = LinkedItemStates.LinkedOneToMany };
                        link.ExternalElements = group;
                        result.Linked.Add(link);
                        matched.Add(galtenixKeyItem.Key);
                    }
                    else result.OnlyGaltenix.Add(galtenixKeyItem.Value);
                }

                // Groups whose key has no database item are reported element by element.
                foreach (var group in oneToManyKeyItems.Where(g => !matched.Contains(g.Key)))
                    result.OnlyExternalApplication.AddRangeUnique(group.Value);
            }
            else
            {
                foreach (var galtenixKeyItem in galtenixKeyItems)
                {
                    if (externalElementKeyItems.TryGetValue(galtenixKeyItem.Key, out var externalElement))
                    {
                        result.Linked.Add(new LinkedItemBase<TExternalElement, TDbItem> { GaltenixItem = galtenixKeyItem.Value, ExternalElement = externalElement, State = LinkedItemStates.Linked });
                        matched.Add(galtenixKeyItem.Key);
                    }
                    else if (!duplicateExternalKeys.Contains(galtenixKeyItem.Key))
                        result.OnlyGaltenix.Add(galtenixKeyItem.Value);
                }

                // External elements whose key was set aside as a duplicate are not in this
                // dictionary, so they are reported only once, as duplicates.
                foreach (var externalElementKeyItem in externalElementKeyItems.Where(e => !matched.Contains(e.Key)))
                    result.OnlyExternalApplication.Add(externalElementKeyItem.Value);
            }

            return result;
        }
    }
}
