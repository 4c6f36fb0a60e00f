/*
 * Saves a batch of template occurrences one by one and reports one overall status for the batch.
 * The inner persister is created lazily on the first save. Save checks the input before any item
 * is written. It then folds each item's success flag into a running status through UpdateStatus.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;

namespace Domain.Services
{
    public class TemplateOccurrencePersister : ITemplateOccurrencePersister
    {
        private readonly Lazy<IDbItemPersister<TemplateOccurrence>> occurrencePersisterBase;

        public TemplateOccurrencePersister(Lazy<IDbItemPersister<TemplateOccurrence>> occurrencePersisterBase)
        {
            this.occurrencePersisterBase = occurrencePersisterBase;
        }

        /// <summary>
        /// A failed item does not stop the loop, so every item is attempted.
        /// </summary>
        public PersistOperationStatus Save(IEnumerable<TemplateOccurrence> occurrences)
        {
            occurrences.ThrowIfNullOrEmpty(nameof(occurrences));
            occurrences.ThrowIfAnyNulls(nameof(occurrences));

            var status = PersistOperationStatus.NotStarted;

            foreach (var occurrence in occurrences)
            {
                var succes = occurrencePersisterBase.Value.Save(occurrence);
                status = UpdateStatus(succes, status);
            }

            return status;
        }

        /// <summary>
        /// Moves the running status one step. The first item sets Success or Failure. Any later
        /// result that differs from the current state turns it into Partial, and Partial stays
        /// Partial. For example, the results true, false, true give Success, then Partial, then
        /// Partial. An unlisted current status, including Invalid, yields Invalid.
        /// </summary>
        private static PersistOperationStatus UpdateStatus(bool success, PersistOperationStatus currentStatus)
        {
            if (success)
            {
                switch (currentStatus)
                {
                    case PersistOperationStatus.NotStarted:
                        return PersistOperationStatus.Success;
                    case PersistOperationStatus.Success:
                        return PersistOperationStatus.Success;
                    case PersistOperationStatus.Failure:
                        return PersistOperationStatus.Partial;
                    case PersistOperationStatus.Partial:
                        return PersistOperationStatus.Partial;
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
