/*
 * Links a stored occurrence to external items and syncs their data. Each public method loads the
 * occurrence by id through a newly built occurrence mapper. It then looks up the external items by
 * their external ids and handles each item in turn. AddOccurrence and LinkAndSync both write the
 * key data before syncing; AddOccurrence flags the sync as new, while LinkAndSync does not. Sync
 * only refreshes the item data and leaves key data untouched.
 */
using System.Collections.Generic;
using Domain;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Components.Loading;
using Infrastructure.Extensions;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Integration.Components
{
    public class ModelLinkService : IModelLinkService
    {
        private readonly ISyncDataManager<Domain.Occurrence> syncManager;
        private readonly IInstancesInfoReader<IExternalItem> externalItemRepository;
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public ModelLinkService(
            ISyncDataManager<Domain.Occurrence> syncManager,
            IInstancesInfoReader<IExternalItem> externalItemRepository,
            ISqlExecuter executer,
            IProject project)
        {
            this.syncManager = syncManager;
            this.externalItemRepository = externalItemRepository;
            this.executer = executer;
            this.project = project;
            
        }

        public void AddOccurrence(int occurrenceId, IEnumerable<string> instanceIds)
        {
            // A new builder is made on every call from the shared mapper for Domain.Occurrence,
            // together with this service's executer and project.
            var occurrence = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Domain.Occurrence>(), 
                executer, 
                project)
                .GetItem(occurrenceId);
            // The trailing true marks each item as new for the sync that follows the key write.
            externalItemRepository.GetByExtId(instanceIds).ForEach(i => LinkAndSync(occurrence, i, true));
        }

        public void LinkAndSync(int occurrenceId, IEnumerable<string> instanceIds)
        {
            var occurrence = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Domain.Occurrence>(),
                executer,
                project)
                .GetItem(occurrenceId);
            externalItemRepository.GetByExtId(instanceIds).ForEach(i => LinkAndSync(occurrence, i));
        }

        public void Sync(int occurrenceId, IEnumerable<string> instanceIds)
        {
            var occurrence = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Domain.Occurrence>(),
                executer,
                project)
                .GetItem(occurrenceId);
            externalItemRepository.GetByExtId(instanceIds).ForEach(i => Sync(occurrence, i));
        }

        private void LinkAndSync(Domain.Occurrence occurrence, IExternalItem externalItem, bool isNew = false)
        {
            // Key data is written first, so the item sync that follows runs against the occurrence
            // already linked to the item.
            syncManager.WriteKeyData(occurrence, externalItem);
            syncManager.SyncItemData(occurrence, externalItem, true, isNew);
        }

        private void Sync(Domain.Occurrence occurrence, IExternalItem externalItem)
        {
            // Passes the same flag value of true as the link paths do, but leaves out isNew, which
            // therefore stays false.
            syncManager.SyncItemData(occurrence, externalItem, true);
        }
    }
}
