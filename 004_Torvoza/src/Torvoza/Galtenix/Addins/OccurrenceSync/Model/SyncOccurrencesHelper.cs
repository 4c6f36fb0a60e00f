/*
 * Changes planned occurrences in storage to match groups of external instances and returns the
 * resulting pairings. Split copies the original occurrence once for each instance group except the
 * smallest, links that group's instances to its copy through storageInModel, and shrinks the
 * original to what remains. Create makes one occurrence for all groups, or one per group when
 * splitting. UpdateQuantity moves the gross quantity by the match's surplus or shortage, and
 * DeleteOccurrence removes occurrences and records each failure in the article's result container.
 * Each method writes through the shared storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Article = Domain.Article;
using IExternalItem = Integration.Concepts.Model.IExternalItem;

// ReSharper disable once CheckNamespace

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    ///     Helper class to perform occurrence-related synchronisation tasks.
    /// </summary>
    public class SyncOccurrencesHelper<TExternalInstance> where TExternalInstance : class, IExternalItem
    {
        private readonly IStorageAnyOccurrence storage;
        private readonly IPlannedOccurrenceStorageInModel storageInModel;

        public SyncOccurrencesHelper(IStorageAnyOccurrence storage, IPlannedOccurrenceStorageInModel storageInModel)
        {
            this.storage = storage;
            this.storageInModel = storageInModel;
        }

        /// <summary>
        ///     Split occurrence into number of occurrences with one instance linked to each.
        /// </summary>
        /// <returns>List of new occurrences together with instance groups. Only instances can be linked!</returns>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> Split(
            IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> originalMatch,
            AbstractRoom roomInGaltenix,
            bool updateQuantity = false)
        {
            var originOccurrence = originalMatch.GaltenixItem;

            // We are modifying both list and original occurrence, instances are untouchable.
            var groupsOfInstances = originalMatch.GroupsOfExternalItems.OrderBy(g => g.Quantity).ToList();

            // All checks run before any storage change, so a rejected split leaves the occurrence
            // untouched.
            if (originOccurrence.RealExistingQuantity > 0)
            {
                throw new ApplicationException("Occurrence with existing equipment attached can't be split.");
            }

            // Without updateQuantity each group needs at least one unit of gross quantity; e.g. 4
            // groups cannot be split out of gross quantity 3.
            if (!updateQuantity && originalMatch.GroupsOfExternalItems.Count > originOccurrence.GrossQuantity)
            {
                throw new ApplicationException(
                    "Can not split occurrence, because a number of parts exceeding the planned quantity.");
            }

            if (!originOccurrence.IsEditable)
            {
                throw new ApplicationException("Can not split an occurrence that is not editable.");
            }

            // Existing quantity is carried along only for on-site occurrences; other hosts start
            // at 0.
            var notYetLinkedQuantity = originOccurrence.GrossQuantity;
            var notYetLinkedExistingQuantity = originOccurrence.Host == OccurrenceHost.OnSite
                ? originOccurrence.PlannedExistingQuantity
                : 0;

            var allOccurrences = new List<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>();

            // Walks from the largest group down and stops before index 0, so the smallest group
            // stays on the original occurrence. Because each group is removed as it is handled,
            // groupsOfInstances.Count equals the number of groups still waiting.
            for (var i = groupsOfInstances.Count - 1; i > 0; i--)
            {
                var instanceGroup = groupsOfInstances[i];
                groupsOfInstances.Remove(instanceGroup);

                // Each copy takes its group's quantity but leaves one unit for every waiting
                // group. Example: gross 5 with groups 1, 2 and 3: the group of 3 gets min(3,
                // 5-2)=3, the group of 2 gets min(2, 2-1)=1, and the original keeps 1.
                var newOccurrenceQuantity = Math.Min(instanceGroup.Quantity,
                    Math.Max(0, notYetLinkedQuantity - groupsOfInstances.Count));
                // Existing quantity follows the same rule and never exceeds the copy's quantity.
                var newOccurrenceExistingQuantity = Math.Min(newOccurrenceQuantity,
                    Math.Max(0, notYetLinkedExistingQuantity - groupsOfInstances.Count));

                // Grossquantity for external items could be inconsistent with the actual number of elements.
                var actualQuantityForItems = updateQuantity ? instanceGroup.Quantity : newOccurrenceQuantity;

                // With updateQuantity the two quantities can differ; in the example above the
                // group of 2 would pass 2 and 1.
                var newOccurrence = storage.Copy(originOccurrence, roomInGaltenix, actualQuantityForItems,
                    newOccurrenceQuantity);

                // If the copy fails, no pairing is recorded and the group's instances are not
                // relinked, but its quantity is still subtracted below.
                if (newOccurrence.HasValue)
                {
                    var createdOccurrence = newOccurrence.Value;

                    // Only instances for which storageInModel.Link returns true are mapped to the
                    // new occurrence.
                    var linked = instanceGroup.GetLinkedTo(originOccurrence)
                        .Where(instanceToLink => storageInModel.Link(createdOccurrence, instanceToLink))
                        .ToDictionary(instanceToLink => instanceToLink, instanceToLink => createdOccurrence);
                    allOccurrences.Add(new MatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>(
                        createdOccurrence, new[] { new GroupOfInstancesContainer<TExternalInstance, IAmPlannedOccurrence>(instanceGroup, linked) }, false));
                }

                notYetLinkedQuantity -= newOccurrenceQuantity;
                notYetLinkedExistingQuantity -= newOccurrenceExistingQuantity;
            }

            // With inconsistent grossquantity and a number of elements, not all instances might be splitted.
            var originalQuantity = updateQuantity ? groupsOfInstances[0].Quantity : notYetLinkedQuantity;

            // Runs after all copies, so the original keeps only the smallest group and the
            // remaining quantities.
            storage.ChangeQuantity(originOccurrence, originalQuantity, notYetLinkedExistingQuantity);
            allOccurrences.Add(new MatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>(originOccurrence,
                groupsOfInstances, false));

            return allOccurrences;
        }


        /// <summary>
        ///     Create new occurrence with given quantity.
        /// </summary>
        /// <returns>True in case of success.</returns>
        public bool Create(
            AbstractRoom roomInGaltenix,
            Article articleInGaltenix,
            IEnumerable<IGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> groupsOfInstances,
            int listTypeId,
            bool splitOccurrence,
            out IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> matchedOccurrences)
        {
            groupsOfInstances = groupsOfInstances.EnumeratedAndVerified("groupsOfInstances");

            // Without splitting, one occurrence gets the summed quantity of all groups; e.g.
            // groups of 2 and 3 give one occurrence of 5 matched to both groups.
            if (!splitOccurrence)
            {
                var newOccurrence = storage.CreateOccurrence(articleInGaltenix, roomInGaltenix,
                    groupsOfInstances.Sum(x => x.Quantity));
                matchedOccurrences =
                    !newOccurrence.HasValue
                        ? Enumerable.Empty<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>()
                        : Enumerable.Repeat(
                            new MatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>(newOccurrence.Value,
                                groupsOfInstances), 1);
                return newOccurrence.HasValue;
            }
            
            // On the first failed creation this returns false; occurrences already created are not
            // removed here, and matchedOccurrences holds only those built so far.
            matchedOccurrences = Enumerable.Empty<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>();
            foreach (var instanceGroup in groupsOfInstances)
            {
                var newOccurrence = storage.CreateOccurrence(articleInGaltenix, roomInGaltenix, instanceGroup.Quantity);
                if (!newOccurrence.HasValue)
                {
                    return false;
                }

                // Each MatchedGroupOfInstances is built here, so later enumeration of the
                // concatenated sequence yields these same objects.
                matchedOccurrences = matchedOccurrences.Concat(Enumerable.Repeat(
                    new MatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>(newOccurrence.Value,
                        Enumerable.Repeat(instanceGroup, 1)), 1));
            }

            return true;
        }

        /// <summary>
        /// Updates the gross quantity of a galteNix occurrence
        /// based on the results of comparing the occurrence to revit instance.
        /// </summary>
        public bool UpdateQuantity(IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence)
        {
            // Throws when the match has no occurrence yet.
            var occurrence = matchedOccurrence.GaltenixItem;
            if (occurrence == null)
            {
                throw new ArgumentNullException(nameof(matchedOccurrence),
                    "Can not update quantity of an occurrence that does not exist yet.");
            }

            // Surplus is checked before shortage; e.g. gross 4 becomes 6 with a surplus of 2, 3
            // with a shortage of 1, and stays 4 with neither.
            var newQuantity = matchedOccurrence.InstancesSurplus > 0 ? occurrence.GrossQuantity + matchedOccurrence.InstancesSurplus :
                matchedOccurrence.InstancesShortage > 0 ? occurrence.GrossQuantity - matchedOccurrence.InstancesShortage : occurrence.GrossQuantity;
            // The planned existing quantity is passed back as it is, so only the gross quantity
            // changes.
            return storage.ChangeQuantity(occurrence, newQuantity, occurrence.PlannedExistingQuantity);
        }


        /// <summary>
        /// Counts every occurrence as existing and each successful delete as deleted. Editability
        /// is checked first, so storage is never asked to delete a non-editable occurrence; both
        /// that case and a failed delete add a general error for that item instead of throwing.
        /// </summary>
        public ISyncChanges DeleteOccurrence(IEnumerable<IAmPlannedOccurrence> groupOfOccurrences,
            ResultContainerArticleContent articleResultContainer)
        {
            var syncChanges = new SyncChanges();

            foreach (var occurrence in groupOfOccurrences)
            {
                if (occurrence.IsEditable && storage.DeleteOccurrence(occurrence))
                {
                    syncChanges.DeletedOccurrencesCount++;
                }
                else
                {
                    articleResultContainer.AddSingleItemResult(
                        new GeneralErrorResultContainer(
                            "The occurrence cannot be deleted. Please make sure that you have enough permissions.")
                        { GaltenixItem = occurrence });
                }
                syncChanges.ExistingOccurrencesCount++;
            }
            return syncChanges;
        }
    }
}
