/*
 * Carries out a DeleteOccurrence command. The occurrence is looked up by its planned id and handed
 * to the delete-component service as a one-element array. There are three outcomes. An exception
 * from the service becomes a failed result holding that exception. A false return becomes a failed
 * result with a localized message naming the command's occurrence description. A true return
 * succeeds with an OccurrenceDeleted event.
 */
using System;
using Domain;
using Domain.Services.Component;
using Infrastructure.ORM;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;

namespace Integration.Import.Executors
{
    public class DeleteOccurrenceExecutor : CommandExecutor<DeleteOccurrence>
    {
        private readonly IDeleteComponentService deleteImpl;
        private readonly IOccurrencesManager occurrenceManager;

        public DeleteOccurrenceExecutor(IDeleteComponentService deleteImpl, IOccurrencesManager occurrenceManager)
        {
            this.deleteImpl = deleteImpl;
            this.occurrenceManager = occurrenceManager;
        }

        public override ICommandExecutionResult ExecuteConcrete(DeleteOccurrence cmd)
        {
            var occ = occurrenceManager.GetByID(cmd.PlannedId);

            bool res;
            try
            {
                // Only the delete call sits inside the try, so an exception from the lookup above
                // is not turned into a result here.
                res = deleteImpl.DeleteComponents(new[] {occ});
            }
            catch (Exception e)
            {
                return new CommandExecutorResult
                       {
                           IsSuccessful = false,
                           Exception = e
                       };
            }

            if (!res)
            {
                return new CommandExecutorResult
                       {
                           IsSuccessful = false,
                           ErrorDescription =
                               string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_COULD_DELETE_AN_ITEM_OCCURRENCE_FROM_DATABASE"),
                                             cmd.PlannedOccurrenceDescription)
                       };
            }

            return new CommandExecutorResult
                   {
                       IsSuccessful = true,
                       Events = new[]
                                {
                                    new OccurrenceDeleted
                                    {
                                        // The event reuses the planned id from the command, not a
                                        // value read back from the deleted occurrence.
                                        PlannedId = cmd.PlannedId
                                    }
                                }
                   };
        }
    }
}
