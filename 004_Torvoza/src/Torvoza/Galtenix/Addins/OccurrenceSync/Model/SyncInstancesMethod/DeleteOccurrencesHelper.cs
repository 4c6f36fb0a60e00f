namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    using Torvoza.Galtenix.Classes.Item;
    using Integration.Concepts.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a helper which deletes occurrences based on configured method
    /// </summary>
    /// <typeparam name="TExternalInstance">Type of instances, which this method is applicable</typeparam>
    public class DeleteOccurrencesHelper<TExternalInstance>
        where TExternalInstance : class, IExternalItem
    {
        /// <summary>
        /// Execute the deletion of unmatched occurrences
        /// </summary>
        /// <param name="unmatchedOccurrences">Occurrences to delete</param>
        /// <param name="syncResult">Container for sync results</param>
        /// <returns>Information about the result of synchronization with the general counts</returns>
        public ISyncChanges Execute(IEnumerable<IArticleOccurrence> unmatchedOccurrences, ResultContainerArticleContent syncResult)
        {
            // Deletion is attempted one occurrence at a time, and a failure does not stop the
            // loop. Each failure is reported into syncResult, and the rest carry on.
            SyncChanges result = new SyncChanges();

            // Items that are not RoomArticleOccurrence are skipped silently and do not count
            // toward either total.
            foreach (RoomArticleOccurrence ocr in unmatchedOccurrences.OfType<RoomArticleOccurrence>())
            {
                // Delete is only called on editable occurrences. A non-editable occurrence and a
                // failed Delete produce the same permission error.
                if (ocr.IsEditable && ocr.Delete())
                {
                    result.DeletedOccurrencesCount++;
                }
                else
                {
                    syncResult.AddSingleItemResult(
                    new GeneralErrorResultContainer("The occurrence cannot be deleted. Please make sure that you have enough permissions.", true)
                    {
                        GaltenixItem = ocr
                    });
                }

                // Every RoomArticleOccurrence seen is counted whether or not it was deleted. For
                // example, 5 seen with 2 deletions gives Existing 5 and Deleted 2.
                result.ExistingOccurrencesCount++;
            }

            return result;
        }
    }
}
