/*
 * Links Revit instances to a database occurrence, or unlinks them. Each public method first
 * reloads the occurrence through the loader, keyed by its Id converted to a string external id,
 * and throws if nothing comes back. LinkAndSync then hands the reloaded item and the instances to
 * the link-and-sync service and stores the instances' IFC GUIDs against the occurrence id. Unlink
 * calls the service's Unlink with the given occurrence, then removes stored GUIDs by occurrence id
 * and by each instance's GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Occurrences;
using Infrastructure.Data;
using Integration.Components;
using Integration.Components.Loading.Planned;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins;


namespace Integration.Revit.ComponentLinking.Services {
    public class LinkInstancesService {
        private readonly IPlannedOccurrencesLoader<PlannedOccurrenceContainer> loader;
        private readonly ISqlExecuter sqlExecuter;
        private readonly ICanLinkAndSync<RevitInstance> linkWithMultiConfigService;
        private readonly IOccurrenceIfcGuidPersister ifcGuidPersister;

        public LinkInstancesService(
            IPlannedOccurrencesLoader<PlannedOccurrenceContainer> loader,
            ICanLinkAndSync<RevitInstance> linkWithMultiConfigService,
            IOccurrenceIfcGuidPersister ifcGuidPersister,
            ISqlExecuter sqlExecuter) {
            this.loader = loader;
            this.sqlExecuter = sqlExecuter;
            this.linkWithMultiConfigService = linkWithMultiConfigService;
            this.ifcGuidPersister = ifcGuidPersister;
        }

        public bool LinkAndSync(Occurrence occurrence, IEnumerable<RevitInstance> instances) {
            if (occurrence == null) throw new ArgumentNullException("occurrence");
            if (instances == null) throw new ArgumentNullException("instances");

            // Materialised once because the sequence is read by the link service and again to
            // build IFC GUIDs; a lazy query would otherwise be enumerated twice.
            instances = instances as IList<RevitInstance> ?? instances.ToList();

            // Wraps the occurrence in a one-element sequence; for an Id of 42 the loader is asked
            // for external id "42", and only the first match is kept.
            var item = loader
                .FetchByExtIds(occurrence.Yield().Select(x => new PlannedOccurrenceExtId { Value = Convert.ToString(x.Id) }))
                .Select(x => x.Native)
                .Select(x => new OccurrenceSyncItem(x, sqlExecuter))
                .FirstOrDefault();

            if (item == null) throw new ApplicationException("Unable to reload occurrence \"" + occurrence.Label + "\" from the database.");

            linkWithMultiConfigService.LinkAndSyncData(item.Item, instances, true);
            ifcGuidPersister.StoreInDb(occurrence.Id, instances.Select(x=>x.RevitElement.ToIfcGuid()));
            return true;
        }

        public void Unlink(Occurrence occurrence, IEnumerable<RevitInstance> instances) {
            if (occurrence == null) throw new ArgumentNullException("occurrence");
            if (instances == null) throw new ArgumentNullException("instances");
            instances = instances as IList<RevitInstance> ?? instances.ToList();

            var item = loader
                .FetchByExtIds(occurrence.Yield().Select(x => new PlannedOccurrenceExtId { Value = Convert.ToString(x.Id) }))
                .Select(x => x.Native)
                .Select(x => new OccurrenceSyncItem(x, sqlExecuter))
                .FirstOrDefault();

            // Here the reloaded item only serves as an existence check: the unlink call below uses
            // the passed occurrence, not item.
            if (item == null) throw new ApplicationException("Unable to reload occurrence \"" + occurrence.Label + "\" from the database.");

            linkWithMultiConfigService.Unlink(occurrence, instances, true);
            ifcGuidPersister.RemoveFromDb(occurrence.Id);
            ifcGuidPersister.RemoveFromDb(instances.Select(x=>x.RevitElement.ToIfcGuid()));
        }
    }
}
