/*
 * Links Revit instances to a planned occurrence and removes such links. Both methods first turn
 * the instances into a list and reload the occurrence through the loader by its Id. They then pass
 * the reloaded object to the injected link-and-sync service. Afterwards they update a separate
 * store of the instances' IFC GUIDs through the persister.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services;
using Domain;
using Infrastructure.Syntax;
using Integration.Components;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking;

namespace Integration.Revit.ComponentLinking.Services
{
    public class LinkInstancesService
    {
        private readonly IPlannedOccurrencesLoader<Integration.Components.Loading.Planned.PlannedOccurrenceContainer> loader;
        private readonly IOccurrenceIfcGuidPersister ifcGuidPersister;
        private readonly ICanLinkAndSync<RevitInstance> linkWithMultiConfigService;

        public LinkInstancesService(IPlannedOccurrencesLoader<Integration.Components.Loading.Planned.PlannedOccurrenceContainer> loader, ICanLinkAndSync<RevitInstance> linkWithMultiConfigService, IOccurrenceIfcGuidPersister ifcGuidPersister)
        {
            this.loader = loader;
            this.linkWithMultiConfigService = linkWithMultiConfigService;
            this.ifcGuidPersister = ifcGuidPersister;
        }

        /// <summary>
        /// Returns true whenever it finishes, and every failure comes out as an exception. Null
        /// input throws ArgumentNullException, a failed reload throws ApplicationException, and a
        /// non-AbstractOccurrence throws InvalidCastException.
        /// </summary>
        public bool LinkAndSync(Occurrence occurrence, IEnumerable<RevitInstance> instances)
        {
            if (occurrence == null)
                throw new ArgumentNullException("occurrence");
            if (instances == null)
                throw new ArgumentNullException("instances");

            // The list is built once because the instances are enumerated twice, by the sync
            // service and again for the IFC GUIDs. An existing IList is reused as it is.
            instances = (instances as IList<RevitInstance>) ?? instances.ToList();

            // The Id becomes a string external id, so Id 42 gives Value "42". Only the first
            // fetched container is used, and its Native object replaces the caller's copy for the
            // sync.
            var reloadedOccurrence = loader
                .FetchByExtIds(occurrence.Yield().Select(x => new PlannedOccurrenceExtId{ Value = Convert.ToString(x.Id)}))
                .Select(x => x.Native)
                .FirstOrDefault();
            if (reloadedOccurrence == null)
                throw new ApplicationException(string.Format("Unable to reload occurrence \"{0}\" from the database.", occurrence.Label));

            linkWithMultiConfigService.LinkAndSyncData(reloadedOccurrence, instances, true);

            // GUIDs are stored only when the article's permission is limited. This check reads the
            // caller's occurrence, not the reloaded one.
            if (((AbstractOccurrence)occurrence).Article.UserPermission.HasLimitedPermission())
            {
                ifcGuidPersister.StoreInDb(occurrence.Id, instances.Select(x => IfcGuid.ToIfcGuid(x.RevitElement)));
            }

            return true;
        }

        public void Unlink(Occurrence occurrence, IEnumerable<RevitInstance> instances)
        {
            if (occurrence == null)
                throw new ArgumentNullException("occurrence");
            if (instances == null)
                throw new ArgumentNullException("instances");

            instances = (instances as IList<RevitInstance>) ?? instances.ToList();

            var reloadedOccurrence = loader
                .FetchByExtIds(occurrence.Yield().Select(x => new PlannedOccurrenceExtId { Value = Convert.ToString(x.Id) }))
                .Select(x => x.Native)
                .FirstOrDefault();
            if (reloadedOccurrence == null)
                throw new ApplicationException(string.Format("Unable to reload occurrence \"{0}\" from the database.", occurrence.Label));

            // Here the limited-permission flag comes from the occurrence's own UserPermission and
            // is passed to the service. The GUID removals below run unconditionally.
            linkWithMultiConfigService.Unlink(reloadedOccurrence, instances, ((AbstractOccurrence)occurrence).UserPermission.HasLimitedPermission());

            ifcGuidPersister.RemoveFromDb(reloadedOccurrence.Id);
            ifcGuidPersister.RemoveFromDb(instances.Select(x => IfcGuid.ToIfcGuid(x.RevitElement)));
        }
    }
}
