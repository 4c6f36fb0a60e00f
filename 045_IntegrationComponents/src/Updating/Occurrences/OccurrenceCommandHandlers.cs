/*
 * Handles the occurrence commands: each changes the occurrence through IOccurrenceService, updates
 * its model links through IModelLinkService where needed, then raises the matching event. The
 * event is raised only after the service calls return, so a failing call leaves no event raised.
 */
using System;
using System.Linq;
using Infrastructure.Framework.Commands;
using Integration.Components.Security;
using Fause = Integration.Components.Events.Occurrences;


namespace Integration.Components.Updating.Occurrences
{
    public class OccurrenceCommandHandlers : EventRaisingCommandHandler
    {
        private Services.Domain.IOccurrenceService _occurrenceService;
        private IModelLinkService _modelLinkService;

        public OccurrenceCommandHandlers(ICommandContextManager commandContextManager,
            Services.Domain.IOccurrenceService occurrenceService, IModelLinkService modelLinkService)
            : base(commandContextManager)
        {
            _occurrenceService = occurrenceService;
            _modelLinkService = modelLinkService;
        }

        /// <summary>
        /// Instances must be non-null; it is enumerated several times, so a lazy sequence is re-run
        /// for each count and for the array copy.
        /// </summary>
        public void Handle(AddOccurrence occurrence)
        {
            // Created first because the link call needs the id returned here; the quantity is the
            // instance count.
            var id = _occurrenceService.AddOccurrence(occurrence.RoomId,
                occurrence.ArticleId,
                occurrence.SystemId, occurrence.Instances.Count());

            _modelLinkService.AddOccurrence(id, occurrence.Instances);


            // ToArray stores a copy in the event, so later changes to the command's sequence do
            // not alter it.
            Raise(new Fause.OccurrenceAdded
                {
                    OccurrenceId = id,
                    ArticleId = occurrence.ArticleId,
                    SystemId = occurrence.SystemId,
                    Quantity = occurrence.Instances.Count(),
                    Instances = occurrence.Instances.ToArray()
                });
        }

        public void Handle(UpdateOccurenceQuantityToMatchModel updateQuantity)
        {
            // Sets the quantity to the number of instances before linking and syncing them.
            _occurrenceService.UpdateOccurrenceQuantity(updateQuantity.OccurrenceId,
                updateQuantity.Instances.Count());

            _modelLinkService.LinkAndSync(updateQuantity.OccurrenceId, updateQuantity.Instances);

            Raise(new Fause.OccurrenceQuantityUpdatedToMatchModel
                {
                    OccurrenceId = updateQuantity.OccurrenceId,
                    NewQuantity = updateQuantity.Instances.Count(),
                });
        }

        public void Handle(RemovePlannedOnlyOccurrence removePlannedOnly)
        {
            // Deletes without touching model links, then raises OccurrenceRemoved.
            _occurrenceService.DeleteOccurrence(removePlannedOnly.OccurrenceId);

            Raise(new Fause.OccurrenceRemoved
                {
                    OccurrenceId = removePlannedOnly.OccurrenceId,
                });
        }

        public void Handle(SyncOccurrence sync)
        {
            _modelLinkService.Sync(sync.OccurrenceId, sync.Instances);

            Raise(new Fause.OccurrenceSynced
                {
                    OccurrenceId = sync.OccurrenceId,
                    Instances = sync.Instances.ToArray(),
                });
        }
    }
}
