/*
 * Matches external instances to article occurrences in two stages. First, SyncMatch pairs items by
 * key, and every linked external instance is mapped to its database item. Then the grouper forms
 * groups of external instances from those key matches and a set of attributes, and MatchingMap
 * searches the groups against the database items. The grouping attributes come from the merged
 * configuration of the first external item only. Items left over on either side are returned
 * through the out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public abstract class InstanceSyncManager<TArticleOccurrence, TExternalInstance> : SyncManagerBase<TExternalInstance, TArticleOccurrence>
        where TArticleOccurrence : IArticleOccurrence
        where TExternalInstance : class, IExternalItem, IHaveCategory
    {
        /// <summary>
        /// Given an item with a category, returns the configuration from which grouping attributes
        /// are picked; MatchGroupOfOccurrences calls it only with the first external item.
        /// </summary>
        private readonly Func<IHaveCategory, IAttributeConfiguration> getMergedConfig;

        public abstract IItemWrapperFactory<TExternalInstance> InstanceWrapperFactory { get; }

        protected InstanceSyncManager(IAttributeConfiguration config, Func<IHaveCategory, IAttributeConfiguration> getMergedConfig)
            : base(config)
        {
            this.getMergedConfig = getMergedConfig;
        }

        public IEnumerable<MatchedGroupOfInstances<TExternalInstance, TArticleOccurrence>> MatchGroupOfOccurrences(IEnumerable<TExternalInstance> externalItems, IEnumerable<TArticleOccurrence> dbItems,
            out IEnumerable<TExternalInstance> unmatchedExternalItems,
            out IEnumerable<TArticleOccurrence> unmatchedDbItems,
            IInstsGrouper<TExternalInstance, TArticleOccurrence> instsGrouper)
        {
            // Each sequence is materialized once because it is enumerated several times below;
            // inputs that are already lists are used as they are.
            var externalItemsAsList = externalItems as IList<TExternalInstance> ?? externalItems.ToList();
            var dbItemsAsList = dbItems as IList<TArticleOccurrence> ?? dbItems.ToList();

            // Flattens each link's ExternalElement together with its ExternalElements and drops
            // nulls, so one occurrence can be the value for several external instances.
            // ToDictionary throws if the same external instance appears twice, for example as
            // ExternalElement and again inside ExternalElements.
            var matches = SyncMatch(dbItemsAsList, externalItemsAsList, true).Linked.SelectMany(
                linkedItem =>
                new[] { linkedItem.ExternalElement }
                    .Concat(linkedItem.ExternalElements)
                    .IgnoreNulls()
                    .Select(instance => new { GaltenixItem = linkedItem.GaltenixItem, ExternalInstance = instance }))
                .ToDictionary(link => link.ExternalInstance, link => link.GaltenixItem);

            // A key-to-Galtenix element counts only if its external attribute is missing,
            // undefined or read-only.
            Func<IAttributeConfigurationElement, bool> isKeyToGaltenix =
                (e) => e.Direction == AttributeConfigurationElementDirection.KeyToGaltenix &&
                       (e.ExternalAttributeDefinition == null || !e.ExternalAttributeDefinition.IsDefined || e.ExternalAttributeDefinition.IsReadOnly);
            Func<IAttributeConfigurationElement, bool> f = (e) => isKeyToGaltenix(e) || e.Direction == AttributeConfigurationElementDirection.AttributeToExternal;
            // With no external items the attribute list is empty and getMergedConfig is not
            // called.
            var externalAttributes = externalItemsAsList.Count > 0
                ? getMergedConfig(externalItemsAsList.First())
                    .Elements.Where(f)
                    .Select(e => e.ExternalAttributeDefinition)
                    .ToList()
                : new List<IExternalAttributeDefinition>();

            // The grouper receives the key matches and the chosen attributes; the result is
            // materialized so that Any and MatchingMap see the same groups.
            var groupOfExternalInstances = instsGrouper.ExtractGroups(externalItemsAsList, externalAttributes, matches, InstanceWrapperFactory, false).ToList();
            if (groupOfExternalInstances.Any())
            {
                var matchingMap = new MatchingMap<TExternalInstance, TArticleOccurrence>(groupOfExternalInstances, dbItemsAsList);
                var matchedArticleOccurrences = matchingMap.Search();

                // An external item is unmatched when it is not Equal to any member of any group of
                // any match. The query is lazy and re-evaluated on each enumeration, and its cost
                // grows with items × matches × group sizes.
                unmatchedExternalItems =
                    externalItemsAsList.Where(
                        instance =>
                        !matchedArticleOccurrences.Any(
                            match =>
                            match.GroupsOfExternalItems.SelectMany(group => group).Any(matchedInstance => matchedInstance.Equals(instance))));
                // A database item is unmatched when no match has it as GaltenixItem, compared with
                // Equals.
                unmatchedDbItems =
                    dbItemsAsList.Where(occurrence => !matchedArticleOccurrences.Any(match => match.GaltenixItem.Equals(occurrence)));
                return matchedArticleOccurrences;
            }

            // With no groups, every database item and every external item counts as unmatched.
            unmatchedExternalItems = externalItemsAsList;
            unmatchedDbItems = dbItemsAsList;
            return Enumerable.Empty<MatchedGroupOfInstances<TExternalInstance, TArticleOccurrence>>();
        }
    }
}
