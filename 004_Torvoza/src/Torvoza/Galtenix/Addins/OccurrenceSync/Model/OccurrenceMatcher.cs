using AddIns;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using System.Collections.Generic;
using System.Linq;
using System;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// Matches modeled instances to planned occurrences in two stages, individual links then
    /// attribute groups.
    /// </summary>
    public class OccurrenceMatcher<TModeledInstance> : ICanMatchOccurrences<TModeledInstance> where TModeledInstance : class, IExternalItem, IHaveCategory
    {

        readonly IMatcher<TModeledInstance, IAmPlannedOccurrence> genericMatcher;
        /// <summary>
        /// Yields the merged attribute configuration for an item's category. It is asked only for
        /// the first external item, since all categories share one set of columns.
        /// </summary>
        private readonly Func<IHaveCategory, IAttributeConfiguration> getMergedConfig;
        readonly IInstanceGrouper<TModeledInstance, IAmPlannedOccurrence> instanceGrouper;

        /// <summary>
        /// The collaborators are stored as given. The matcher does single links, and the grouper
        /// builds attribute groups from the items not matched.
        /// </summary>
        public OccurrenceMatcher(IMatcher<TModeledInstance, IAmPlannedOccurrence> genericMatcher, Func<IHaveCategory, IAttributeConfiguration> getMergedConfig, IInstanceGrouper<TModeledInstance, IAmPlannedOccurrence> instanceGrouper)
        {
            this.genericMatcher = genericMatcher;
            this.getMergedConfig = getMergedConfig;
            this.instanceGrouper = instanceGrouper;
        }


        /// <summary>
        /// Links items one by one first, then groups the rest by key attributes and matches those
        /// groups to occurrences. Both out parameters are always assigned.
        /// </summary>
        public IEnumerable<IMatchedGroupOfInstances<TModeledInstance, IAmPlannedOccurrence>> MatchGroupOfOccurrences(
            IEnumerable<TModeledInstance> externalItems,
            IEnumerable<IAmPlannedOccurrence> dbItems,
            out IEnumerable<TModeledInstance> unmatchedExternalItems,
            out IEnumerable<IAmPlannedOccurrence> unmatchedDbItems)
        {

            //Store list/bereits Enumerated IEnumerables -> no duplicated calculations 
            IList<TModeledInstance> unmodeledInstanceList = externalItems as IList<TModeledInstance> ?? externalItems.ToList();
            // Both inputs are materialized once because each is read several times: by the
            // matcher, by the grouper or map, and by the unmatched filters.
            IList<IAmPlannedOccurrence> sourceDbItemsList = dbItems as IList<IAmPlannedOccurrence> ?? dbItems.ToList();

            //Perform generic matching for the ungrouped doors
            Dictionary<TModeledInstance, IAmPlannedOccurrence> matchedUngroupedDoors = genericMatcher.Match(sourceDbItemsList, unmodeledInstanceList, oneToMany: true).Linked
               .SelectMany(linkedItem => (linkedItem.ExternalElement.Yield().Concat(linkedItem.ExternalElements)).IgnoreNulls().Select(instance => new
               {
                   Key = instance,
                   Value = linkedItem.GaltenixItem
               }))
               .ToDictionary(link => link.Key, link => link.Value);

            // func to filter for the key attributes
            Func<IAttributeConfigurationElement, bool> isKeyToGaltenix = e => e.Direction == AttributeConfigurationElementDirection.ToGaltenix && (e.ExternalAttributeDefinition == null || !e.ExternalAttributeDefinition.IsDefined || e.ExternalAttributeDefinition.IsReadOnly);
            // Key attributes are the ToGaltenix ones whose external definition is null, undefined or
            // read-only, plus every key one (the configurations' both-ways elements). These become the
            // grouping attributes.
            Func<IAttributeConfigurationElement, bool> isKeyToGaltenixBase = e => isKeyToGaltenix(e) || (e.Direction == AttributeConfigurationElementDirection.Key);

            //get merged attribute configuration to find key attribute
            //there is only one display/export table -> all columns are the same for all categories of revit and galtenix items
            //merged attribute configuration to find all columns 
            List<IExternalAttributeDefinition> allKeys = unmodeledInstanceList.Count > 0 ? getMergedConfig(unmodeledInstanceList.First()).Elements.Where(isKeyToGaltenixBase).Select(e => e.ExternalAttributeDefinition).ToList() : new List<IExternalAttributeDefinition>();

            //Use the grouper and pass all keys as group attributes 
            List<GroupOfInstancesContainer<TModeledInstance, IAmPlannedOccurrence>> unmatchedGroups = instanceGrouper.ExtractGroups(
                unmodeledInstanceList,
                allKeys,
                matchedUngroupedDoors).ToList();

            // The matching map is built and searched only when the grouper returned at least one
            // group.
            if (unmatchedGroups.Any())
            {
                //create searchable structure from the grouped doors and the galtenix side.
                MatchingMap<TModeledInstance, IAmPlannedOccurrence> matchingMap = new MatchingMap<TModeledInstance, IAmPlannedOccurrence>(unmatchedGroups, sourceDbItemsList);

                // perform the search 
                IEnumerable<MatchedGroupOfInstances<TModeledInstance, IAmPlannedOccurrence>> matchedArticleOccurrences = matchingMap.Search();

                //store unmatched doors and occurrences to return via out
                unmatchedExternalItems = unmodeledInstanceList.Where(instance => !matchedArticleOccurrences.Any(match => match.GroupsOfExternalItems.SelectMany(group => group).Any(matchedInstance => matchedInstance.Equals(instance))));
                // This Where is deferred, so it runs each time the caller enumerates it. An
                // occurrence counts as matched when any match's GaltenixItem equals it by Equals.
                unmatchedDbItems = sourceDbItemsList.Where(occurrence => !matchedArticleOccurrences.Any(match => match.GaltenixItem.Equals(occurrence)));

                // The matched groups are returned together with both unmatched sets through the
                // out parameters.
                return matchedArticleOccurrences;
            }

            // no matching: with no groups to search, every external instance and every database
            // occurrence is reported as unmatched.
            unmatchedExternalItems = unmodeledInstanceList;
            unmatchedDbItems = sourceDbItemsList;
            // No groups means no matched results.
            return Enumerable.Empty<MatchedGroupOfInstances<TModeledInstance, IAmPlannedOccurrence>>();//no matchings
        }
    }
}
