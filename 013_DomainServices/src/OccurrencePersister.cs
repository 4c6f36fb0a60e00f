/*
 * Saves occurrences one at a time through an item persister that is resolved lazily, and folds
 * each result into one overall PersistOperationStatus. Every occurrence is attempted, even after
 * an earlier one has failed.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Extensions;
using Infrastructure.Data;

namespace Domain.Services
{
    public class OccurrencePersister : IOccurrencePersister
    {
        /// <summary>
        /// Lazy delays creating the underlying persister until the first Save.
        /// </summary>
        private readonly Lazy<IDbItemPersister<Occurrence>> occurrencePersisterBase;

        public OccurrencePersister(Lazy<IDbItemPersister<Occurrence>> occurrencePersisterBase)
        {
            this.occurrencePersisterBase = occurrencePersisterBase;
        }

        public PersistOperationStatus Save(IEnumerable<Occurrence> occurrences)
        {
            // Input that is null, empty or contains a null throws before any occurrence is saved.
            occurrences.ThrowIfNullOrEmpty(nameof(occurrences));
            occurrences.ThrowIfAnyNulls(nameof(occurrences));

            PersistOperationStatus summaryStatus = PersistOperationStatus.NotStarted;

            foreach (var occurrence in occurrences)
            {
                bool success = occurrencePersisterBase.Value.Save(occurrence);
                summaryStatus = UpdateStatus(success, summaryStatus);
            }

            return summaryStatus;
        }

        /// <summary>
        /// Folds one result into the running status. Starting from NotStarted, all successes give
        /// Success, all failures give Failure, and any mix gives Partial. For the results true,
        /// false, true the status goes NotStarted, Success, Partial, Partial.
        /// </summary>
        private static PersistOperationStatus UpdateStatus(bool success, PersistOperationStatus currentStatus)
        {
            if (success == true)
            {
                switch(currentStatus)
                {
                    case PersistOperationStatus.NotStarted:
                        return PersistOperationStatus.Success;
                    case PersistOperationStatus.Success:
                        return PersistOperationStatus.Success;
                    case PersistOperationStatus.Failure:
                        return PersistOperationStatus.Partial;
                    case PersistOperationStatus.Partial:
                        return PersistOperationStatus.Partial;
                    // Any status other than the four known ones yields Invalid. Invalid then
                    // stays, because every later call reaches this default branch.
                    default:
                        return PersistOperationStatus.Invalid;
                }
            }

            switch (currentStatus)
            {
                case PersistOperationStatus.NotStarted:
                    return PersistOperationStatus.Failure;
                case PersistOperationStatus.Success:
                    return PersistOperationStatus.Partial;
                case PersistOperationStatus.Failure:
                    return PersistOperationStatus.Failure;
                case PersistOperationStatus.Partial:
                    return PersistOperationStatus.Partial;
                default:
                    return PersistOperationStatus.Invalid;
            }
        }
    }
}
