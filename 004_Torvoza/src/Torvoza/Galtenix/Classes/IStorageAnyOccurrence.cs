/*
 * Database-side storage for planned occurrences: fetching a room's occurrences, creating, copying,
 * deleting and changing quantities. The bulk delete and the derived interface's bulk quantity
 * update return a bool and pass a remaining sequence out. Creating, copying and adjusting the
 * count each return a Result that wraps the occurrence, and single changes or deletes return a
 * bool.
 */
using System.Collections.Generic;
using AddIns;
using Domain;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Services;

namespace Torvoza.Galtenix.Classes
{
    public interface IStorageAnyOccurrence
    {
        /// <summary>
        /// The global:: prefix makes Domain resolve from the root namespace rather than from any
        /// nested Domain namespace in scope.
        /// </summary>
        IEnumerable<IAmPlannedOccurrence> FetchFromDb(global::Domain.AbstractRoom abstractRoom);

        bool TryDeleteAll(IEnumerable<IAmPlannedOccurrence> toBeDeleted, out IEnumerable<IAmPlannedOccurrence> remaining);

        Result<IAmPlannedOccurrence> CreateOccurrence(global::Domain.Article article, global::Domain.AbstractRoom abstractRoom, int quantity);

        Result<IAmPlannedOccurrence> Copy(IAmPlannedOccurrence source, global::Domain.AbstractRoom room, int newQuantity, int newExistingQuantity);

        Result<IAmPlannedOccurrence> AdjustDbQuantity(IAmPlannedOccurrence occurrence, int newCount);

        bool ChangeQuantity(IAmPlannedOccurrence target, int newQuantity, int newExistingQuantity);

        bool DeleteOccurrence(IAmPlannedOccurrence dbItem);
    }

    public interface IStorageOccurrence : IStorageAnyOccurrence
    {
        bool TryUpdateQuantity(IEnumerable<IAmPlannedOccurrence> occrs, int quantity, out IEnumerable<IAmPlannedOccurrence> remaining);
    }
}
