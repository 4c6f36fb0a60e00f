/*
 * Deletes one planned occurrence through the delete service and reports the outcome as a result
 * rather than an exception.
 */
using System;
using Domain.Services.Systems;
using Infrastructure.Integration.Commands;
using Languages;

namespace Integration.Import.Executors {
    public class DeleteOccurrenceExecutor : CommandExecutor < DeleteOccurrence > {
        private readonly IDeleteComponentService deleteImpl;
        private readonly IOccurrencesManager occurrenceManager;

        public DeleteOccurrenceExecutor(IDeleteComponentService deleteImpl, IOccurrencesManager occurrenceManager
        ) {
            this.deleteImpl = deleteImpl;
            this.occurrenceManager = occurrenceManager;
        }

        public override ICommandExecutionResult ExecuteConcrete(DeleteOccurrence cmd) {
            // The lookup sits outside the try, so its exceptions propagate to the caller.
            var occurrence = occurrenceManager.GetByID(cmd.PlannedId);
            bool result;

            try {
                result = deleteImpl.DeleteComponents(new[] {occurrence});
            } catch (Exception ex) {
                // A thrown error becomes a failed result carrying the exception, with an empty
                // error description.
                return new CommandExecutorResult {
                    IsSuccessful = false,
                    Exception = ex
                };
            }

            if (!result) {
                // A false return is a failure without an exception. The localized message is
                // filled in with the command's occurrence description.
                return new CommandExecutorResult {
                    IsSuccessful = false,
                    ErrorDescription = string.Format(Language.GetLang("LANG_COULD_DELETE_AN_ITEM_OCCURRENCE_FROM_DATABASE"),
                    cmd.PlannedOccurrenceDescription)
                };
            }

            // Only a successful delete raises OccurrenceDeleted for the planned id.
            return new CommandExecutorResult {
                IsSuccessful = true,
                Events = new[] {
                    new OccurrenceDeleted {PlannedId = cmd.PlannedId}
                }
            };
        }
    }
}
