/*
 * Links Revit instances to a planned occurrence, or unlinks them, through an injected
 * link-and-sync service, and keeps the stored IFC GUIDs in step. Both public methods first reload
 * the occurrence from the database by its Id. They then hand the reloaded copy, not the caller's
 * object, to the link service. Afterwards they update the IFC GUID persister. Linking stores GUIDs
 * only under limited permission, while unlinking always removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Loading.Planned;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.ComponentLinking;
using Torvoza.Galtenix.Revit.Classes;
using Occurrence = Domain.Occurrence;

namespace Integration.Revit.ComponentLinking.Services
{
    /// <summary>
    /// Holds no mutable state; all three collaborators are injected and only read.
    /// </summary>
    public class LinkInstancesService
    {
        private readonly IPlannedOccurrencesLoader<PlannedOccurrenceContainer> loader;
        private readonly IOccurrenceIfcGuidPersister ifcGuidPersister;
        private readonly ICanLinkAndSync<RevitInstance> linkWithMultiConfigService;

        public LinkInstancesService(
            IPlannedOccurrencesLoader<PlannedOccurrenceContainer> loader,
            ICanLinkAndSync<RevitInstance> linkWithMultiConfigService,
            IOccurrenceIfcGuidPersister ifcGuidPersister)
        {
            this.loader = loader;
            this.linkWithMultiConfigService = linkWithMultiConfigService;
            this.ifcGuidPersister = ifcGuidPersister;
        }

        /// <summary>
        /// Always returns true on completion; a null argument or a failed reload is reported by an
        /// exception instead.
        /// </summary>
        public bool LinkAndSync(Occurrence occurrence, IEnumerable<RevitInstance> instances)
        {
            if (occurrence == null) throw new ArgumentNullException("occurrence");
            if (instances == null) throw new ArgumentNullException("instances");
            // Materializes the sequence once, because it is used twice: by the link service and by
            // the GUID projection below.
            var instanceList = instances as IList<RevitInstance> ?? instances.ToList();

            // The occurrence Id is converted to a string external id, so Id 42 becomes "42". Only
            // the first fetched result's Native object is used.
            var reloadedOccurrence = loader.FetchByExtIds(occurrence.Yield()
                                                                    .Select(x =>
                                                                    {
                                                                        var lx = new PlannedOccurrenceExtId();
                                                                        lx.Value = Convert.ToString(x.Id);
                                                                        return lx;
                                                                    })
                                            ).Select(x => x.Native).FirstOrDefault();
            // If nothing matches in the database, the method stops here, before any linking or
            // GUID writes happen.
            if (reloadedOccurrence == null)
                throw new ApplicationException(string.Format("Unable to reload occurrence \"{0}\" from the database.", occurrence.Label));

            // The freshly loaded occurrence is linked, so the sync works on database state rather
            // than on the possibly stale caller copy.
            linkWithMultiConfigService.LinkAndSyncData(reloadedOccurrence, instanceList, true);
            
            // GUIDs are stored only when the caller's occurrence article has limited permission.
            // Each instance's Revit element becomes one GUID, stored under the occurrence Id.
            if (occurrence.Article.UserPermission.HasLimitedPermission())
                ifcGuidPersister.StoreInDb(occurrence.Id, instanceList.Select(x => IfcGuid.ToIfcGuid(x.RevitElement)));

            return true;
        }

        /// <summary>
        /// Mirrors LinkAndSync: it validates, materializes and reloads the same way, then unlinks.
        /// </summary>
        public void Unlink(Occurrence occurrence, IEnumerable<RevitInstance> instances)
        {
            if (occurrence == null) throw new ArgumentNullException("occurrence");
            if (instances == null) throw new ArgumentNullException("instances");
            var instanceList = instances as IList<RevitInstance> ?? instances.ToList();

            var reloadedOccurrence = loader.FetchByExtIds(occurrence.Yield()
                                                                    .Select(x =>
                                                                    {
                                                                        var lx = new PlannedOccurrenceExtId();
                                                                        lx.Value = Convert.ToString(x.Id);
                                                                        return lx;
                                                                    })
                                            ).Select(x => x.Native).FirstOrDefault();
            if (reloadedOccurrence == null)
                throw new ApplicationException(string.Format("Unable to reload occurrence \"{0}\" from the database.", occurrence.Label));

            // Here the limited-permission flag comes from the occurrence's own UserPermission and
            // is passed to the link service.
            linkWithMultiConfigService.Unlink(reloadedOccurrence, instanceList, occurrence.UserPermission.HasLimitedPermission());
            
            // GUID cleanup runs whatever the permission: first every entry for the occurrence Id,
            // then every entry matching the unlinked instances' GUIDs.
            ifcGuidPersister.RemoveFromDb(reloadedOccurrence.Id);
            ifcGuidPersister.RemoveFromDb(instanceList.Select(x => IfcGuid.ToIfcGuid(x.RevitElement)));
        }
    }
}
