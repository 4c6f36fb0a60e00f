/*
 * Matches external instances to database room article occurrences in groups rather than one by
 * one. The inputs are first turned into lists, and the base SyncMatch produces the direct links.
 * Those links become a map from instance to occurrence. External instances are then grouped by the
 * attributes that flow toward Galtenix, and a MatchingMap searches these groups against the
 * occurrences. Anything that appears in no search result is reported back through the out
 * parameters as unmatched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract class InstanceSyncManager<TExternalInstance> : SyncManagerBase<TExternalInstance, RoomArticleOccurrence>
        where TExternalInstance : class, IExternalItem
    {
        protected InstanceSyncManager(AttributeConfiguration config)
            : base(config)
        {
        }

        public abstract IItemWrapperFactory<TExternalInstance> InstanceWrapperFactory { get; }


        #region Matching
        public IEnumerable<MatchedGroupOfInstances<TExternalInstance, RoomArticleOccurrence>> MatchGroupOfOccurrences(IEnumerable<TExternalInstance> externalItems, IEnumerable<RoomArticleOccurrence> dbItems,
            out IEnumerable<TExternalInstance> unmatchedExternalItems, out IEnumerable<RoomArticleOccurrence> unmatchedDbItems)
        {
            // The inputs are turned into lists once because both sequences are enumerated several
            // times below. A caller passing a lazy query would otherwise have it run again on each
            // pass.
            var externalInstances = externalItems as IList<TExternalInstance> ?? externalItems.ToList();
            var dbOccurrences = dbItems as IList<RoomArticleOccurrence> ?? dbItems.ToList();

            var matchResult = SyncMatch(dbOccurrences, externalInstances, true);

            // A linked item can carry a single ExternalElement plus a collection of
            // ExternalElements, and both feed the map with nulls dropped. ToDictionary throws if
            // one instance is linked to two occurrences, so every instance must appear in at most
            // one link.
            var occurrenceToInstanceMap = matchResult.Linked.SelectMany(linkedItem => {
                var allExternalInstancesToOccurrence =
                    new[] { linkedItem.ExternalElement }.Concat(linkedItem.ExternalElements).IgnoreNulls().Select(
                        instance => new { Key = instance, Value = linkedItem.GaltenixItem });
                return allExternalInstancesToOccurrence;
            }).ToDictionary(link => link.Key, link => link.Value);

            // Only attributes flowing toward Galtenix define the groups, so instances differing
            // only in other attributes land in the same group.
            var instancePropertiesToExport =
                Configuration.Elements.Where(e => e.Direction == AttributeConfigurationElementDirection.ToGaltenix)
                    .Select(e => e.ExternalAttributeDefinition).ToList();

            var instanceContainers = GroupOfInstancesContainer<TExternalInstance, RoomArticleOccurrence>.ExtractGroups(
                externalInstances, instancePropertiesToExport, occurrenceToInstanceMap, InstanceWrapperFactory, false).ToList();
            if (instanceContainers.Any())
            {
                var matching = new MatchingMap<TExternalInstance, RoomArticleOccurrence>(instanceContainers, dbOccurrences);
                var matchedArticleOccurrences = matching.Search();

                // An instance counts as unmatched when it is absent from every group of every
                // match. This and the next result are deferred Where queries, so they are
                // evaluated each time the caller enumerates them.
                unmatchedExternalItems =
                    externalInstances.Where(
                        instance =>
                            !matchedArticleOccurrences.Any(
                                match =>
                                    match.GroupsOfExternalItems.SelectMany(group => group)
                                        .Any(matchedInstance => matchedInstance.Equals(instance))));
                // An occurrence counts as unmatched when no match has it as its GaltenixItem.
                unmatchedDbItems =
                    dbOccurrences.Where(
                        occurrence =>
                            !matchedArticleOccurrences.Any(
                                match => match.GaltenixItem.Equals(occurrence)));

                return matchedArticleOccurrences;
            }
            // With no groups nothing can match, so every database occurrence and every external
            // instance is reported unmatched.
            unmatchedExternalItems = externalInstances;
            unmatchedDbItems = dbOccurrences;
            // An empty array is returned rather than null, so callers can enumerate the result
            // without checking.
            return new MatchedGroupOfInstances<TExternalInstance, RoomArticleOccurrence>[] {};
        }
        #endregion
    }
}
