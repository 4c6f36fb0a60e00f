/*
 * Works out which classification entries a user can pick when changing the classification of the
 * selected items. The lists come from two places: the user entries cache, filtered by permission
 * level, and the item cache, which holds every entry of a classification type. Each item's current
 * entry is resolved through the relation resolver by classification type id. The current entries
 * then decide whether one shared entry is added to the list, or whether a sequential status is cut
 * down to its current step and the next one.
 */
using Infrastructure.Extensions;
using Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services
{
    public sealed class ClassificationService : IClassificationService
    {
        private readonly IItemCache cache;
        private readonly IUserPermission userRights;
        private readonly IEntityRelationResolver resolver;
        private readonly IUserClassificationEntriesCache classificationEntriesCache;

        public ClassificationService(IItemCache cache, IUserPermission userRights, IEntityRelationResolver resolver, IUserClassificationEntriesCache classificationEntriesCache)
        {
            this.cache = cache;
            this.userRights = userRights;
            this.resolver = resolver;
            this.classificationEntriesCache = classificationEntriesCache;
        }

        // This function returns the classificationEntries available for changing the classification regarding the selected items
        public IEnumerable<ClassificationEntry> GetAvailableClassificationEntriesForResponsibility<TSourceEntity>(IEnumerable<TSourceEntity> selectedItems, ClassificationType classificationType, PermissionLevel forPermissionLevel = PermissionLevel.Editor)
            where TSourceEntity : DbParametricItem, new()
        {
            var sourceItems = selectedItems.AsList();
            var availableEntries = classificationEntriesCache.AvailableClassificationEntries(classificationType.Id, forPermissionLevel).CopyList();

            List<ClassificationEntry> sorceEntries = sourceItems
               .Select(item => resolver.GetExtraRelatedItem<TSourceEntity, ClassificationEntry>(item, classificationType.Id)).ToList();

            var firstEntry = sorceEntries.FirstOrDefault();
            // The shared entry is added only when every item resolves to the same entry id. This
            // keeps a common current value selectable even when the permission filter left it out.
            // An empty selection, a null first entry, or any null or different entry skips this
            // step.
            if (firstEntry != null && sorceEntries.All(i => i?.Id == firstEntry.Id))
            {
                availableEntries.Add(firstEntry);
            }

            // Sorting by code and then DistinctBy on id means an added entry that was already
            // available appears only once. Example: available A and C, with every item at B, gives
            // A, B, C.
            return availableEntries.OrderBy(i => i?.Code).DistinctBy(i => i?.Id).AsList();
        }

        public IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(ClassificationType classificationType)
        {
            return cache
                .Items<ClassificationEntry>()
                .Where(ce => ce.ClassificationType.Id == classificationType.Id)
                .OrderBy(ce => ce.Code)
                .ToList();
        }

        // This function returns the classificationEntries available for changing the classification regarding the selected items
        public IEnumerable<ClassificationEntry> GetAvailableClassificationEntries<TSourceEntity>(IEnumerable<TSourceEntity> selectedItems, ClassificationType classificationType)
            where TSourceEntity : DbParametricItem, new()
        {
            selectedItems = selectedItems.AsList();
            if (!selectedItems.Any())
            {
                return new List<ClassificationEntry>();
            }
            var result = GetAvailableClassificationEntries(classificationType).AsList();
            // The full list of the type is returned if the type is not a status, is not
            // sequential, or the user is an admin. Only non-admins on a sequential status are
            // limited to one step.
            if (!(classificationType.IsStatus && classificationType.IsSequential && !userRights.IsAdmin))
            {
                return result;
            }
            //if the status is sequential then we can only move it one step forward
            List<ClassificationEntry> sorceEntries =
                selectedItems.Select(item => resolver.GetExtraRelatedItem<TSourceEntity, ClassificationEntry>(item, classificationType.Id)).ToList();
            // First cannot fail here, because the selection was checked as non-empty and Select
            // yields one entry per item.
            var firstEntry = sorceEntries.First();
            // Null entries count as a status of their own, so items without a status next to items
            // with one fail this check.
            if (sorceEntries.Any(entry => !Equals(entry, firstEntry)))
            {
                //if the items have different current status than we cannot change the status of all of them
                return MakeList();
            }
            // If the type has no entries, only the unchanged current entry is offered, and it may
            // be null.
            if (!result.Any())
            {
                return MakeList(firstEntry);
            }
            if (firstEntry == null)
            {
                // Items without a status can only move to the first entry by code. The null
                // element stands for keeping no status, and it is passed as an element because two
                // arguments are given.
                return MakeList(null, result.First());
            }
            // IndexOf matches with Equals. Example: with entries ordered A, B, C and current entry
            // B, the index is 1, so B and C are offered. A current C sits at Count - 1, so only C
            // is returned; the same happens for an entry that is not in the list (index -1).
            int firstEntryIndex = result.IndexOf(firstEntry);
            if (firstEntryIndex >= 0 && firstEntryIndex < (result.Count - 1))
            {
                return MakeList(firstEntry, result[firstEntryIndex + 1]);
            }
            return MakeList(firstEntry);
        }

        private static IList<ClassificationEntry> MakeList(params ClassificationEntry[] items)
        {
            return new List<ClassificationEntry>(items);
        }
    }
}
