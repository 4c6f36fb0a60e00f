/*
 * Routes occurrence storage operations to one of two stores: one for occurrences placed in real
 * rooms and one for occurrences on room templates. Calls that receive a room pick the store by the
 * room's runtime type, Room or RoomTemplate. Calls that receive an existing occurrence pick it by
 * the occurrence's Host value. Any other room type or Host value ends in an ArgumentException.
 * Batch deletion splits the input by Host, runs both stores and merges what each failed to delete
 * into one result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Addins;

namespace Torvoza.Galtenix.Classes
{
    public class StorageAnyOccurrence : IStorageAnyOccurrence
    {
        /// <summary>
        /// Receives calls whose room is a Room or whose occurrence Host is Occurrence.
        /// </summary>
        private readonly StorageOccurrence storageOccurrence;
        /// <summary>
        /// Receives calls whose room is a RoomTemplate or whose occurrence Host is
        /// OccurrenceTemplate.
        /// </summary>
        private readonly StorageTemplateOccurrence storageTemplateOccurrence;

        public StorageAnyOccurrence(StorageOccurrence storageOccurrence, StorageTemplateOccurrence storageTemplateOccurrence)
        {
            this.storageOccurrence = storageOccurrence;
            this.storageTemplateOccurrence = storageTemplateOccurrence;
        }

        public IEnumerable<IAmPlannedOccurrence> FetchFromDb(global::Domain.AbstractRoom galtenixItem)
        {
            // Room is checked first and RoomTemplate second. Anything else falls through to the
            // exception, including null, because the is test is false for null.
            if (galtenixItem is global::Domain.Room)
            {
                return storageOccurrence.FetchFromDb((global::Domain.Room)galtenixItem);
            }

            if (galtenixItem is RoomTemplate)
            {
                return storageTemplateOccurrence.FetchFromDb((RoomTemplate)galtenixItem);
            }

            throw new ArgumentException($"Explected to be one of the following types: {string.Join(", ", new[] { nameof(global::Domain.Room), nameof(RoomTemplate) })}", nameof(galtenixItem));
        }

        public bool TryDeleteAll(IEnumerable<IAmPlannedOccurrence> toBeDeleted, out IEnumerable<IAmPlannedOccurrence> remaining)
        {
            // Reassigned so that the two Where filters below both read the sequence returned by
            // EnumeratedAndVerified rather than the caller's original sequence.
            toBeDeleted = toBeDeleted.EnumeratedAndVerified(nameof(toBeDeleted));
            // An occurrence whose Host is neither Occurrence nor OccurrenceTemplate lands in
            // neither subset, so it is passed to neither store and does not appear in remaining.
            var occs = toBeDeleted.Where(x => x.Host == OccurrenceHost.Occurrence);
            var templates = toBeDeleted.Where(x => x.Host == OccurrenceHost.OccurrenceTemplate);
            // The non-short-circuit & makes both stores run even when the first reports failure,
            // so success is true only if both return true.
            var success = storageOccurrence.TryDeleteAll(occs, out var rOcc)
                   & storageTemplateOccurrence.TryDeleteAll(templates, out var rTe);
            // remaining lists the occurrence store's leftovers followed by the template store's
            // leftovers.
            remaining = rOcc.Concat(rTe);
            return success;
        }

        public Result<IAmPlannedOccurrence> CreateOccurrence(global::Domain.Article article, global::Domain.AbstractRoom abstractRoom, int quantity)
        {
            if (abstractRoom is global::Domain.Room)
            {
                return storageOccurrence.CreateOccurrence(article, (global::Domain.Room)abstractRoom, quantity);
            }

            if (abstractRoom is RoomTemplate)
            {
                return storageTemplateOccurrence.CreateOccurrence(article, (RoomTemplate)abstractRoom, quantity);
            }

            throw new ArgumentException($"Explected to be one of the following types: {string.Join(", ", new[] { nameof(global::Domain.Room), nameof(RoomTemplate) })}", nameof(abstractRoom));
        }

        public Result<IAmPlannedOccurrence> Copy(IAmPlannedOccurrence source, global::Domain.AbstractRoom abstractRoom, int newQuantity, int newExistingQuantity)
        {
            if (abstractRoom is global::Domain.Room)
            {
                return storageOccurrence.Copy(source, (global::Domain.Room)abstractRoom, newQuantity, newExistingQuantity);
            }

            // Copying is only defined for real rooms, so a RoomTemplate target throws
            // GaltenixException instead of returning an error Result.
            if (abstractRoom is RoomTemplate)
            {
                throw new GaltenixException("Splitting Template Occurrences is not supported.");
            }

            throw new ArgumentException($"Explected to be one of the following types: {string.Join(", ", new[] { nameof(global::Domain.Room), nameof(RoomTemplate) })}", nameof(abstractRoom));
        }

        public Result<IAmPlannedOccurrence> AdjustDbQuantity(IAmPlannedOccurrence dbItem, int newCount)
        {
            // From here on the store is chosen by the occurrence's Host rather than by a room
            // type, so these methods never inspect a room.
            if (dbItem.Host == OccurrenceHost.Occurrence)
            {
                return storageOccurrence.AdjustDbQuantity(dbItem, newCount);
            }

            if (dbItem.Host == OccurrenceHost.OccurrenceTemplate)
            {
                return storageTemplateOccurrence.AdjustDbQuantity(dbItem, newCount);
            }

            throw new ArgumentException($"Explected to be one of the following types: {string.Join(", ", new[] { nameof(global::Domain.Room), nameof(RoomTemplate) })}", nameof(dbItem));
        }

        public bool ChangeQuantity(IAmPlannedOccurrence dbItem, int newQuantity, int newExistingQuantity)
        {
            if (dbItem.Host == OccurrenceHost.Occurrence)
            {
                return storageOccurrence.ChangeQuantity(dbItem, newQuantity, newExistingQuantity);
            }

            if (dbItem.Host == OccurrenceHost.OccurrenceTemplate)
            {
                return storageTemplateOccurrence.ChangeQuantity(dbItem, newQuantity, newExistingQuantity);
            }

            throw new ArgumentException($"Explected to be one of the following types: {string.Join(", ", new[] { nameof(global::Domain.Room), nameof(RoomTemplate) })}", nameof(dbItem));
        }

        public bool DeleteOccurrence(IAmPlannedOccurrence dbItem)
        {
            if (dbItem.Host == OccurrenceHost.Occurrence)
            {
                return storageOccurrence.DeleteOccurrence(dbItem);
            }

            if (dbItem.Host == OccurrenceHost.OccurrenceTemplate)
            {
                return storageTemplateOccurrence.DeleteOccurrence(dbItem);
            }

            throw new ArgumentException($"Explected to be one of the following types: {string.Join(", ", new[] { nameof(global::Domain.Room), nameof(RoomTemplate) })}", nameof(dbItem));
        }
    }
}
