/*
 * Finds the database systems an occurrence was previously attached to, other than the component's
 * current system, among those linked to imported modelled systems.
 * GetIdsOfSystemsNoLongerAMemberOf reads the occurrence's memberships together with their systems.
 * It then looks up the modelled systems linked to those systems, keeps only the imported ones, and
 * drops the component's current system id. Both OccurrenceInDb and SystemIdInDb must hold values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import.InitialState;
using static System.Convert;

namespace Integration.Import.Providers
{
   public class FindPreviousSystemMembershipService
   {
      readonly IDbItemBuilder<SystemOccurrenceMap> membershipBuilder;
      readonly IModelledSystemsRepository modelledSystemsRepository;

      public FindPreviousSystemMembershipService(IDbItemBuilder<SystemOccurrenceMap> membershipBuilder, IModelledSystemsRepository modelledSystemsRepository)
      {
         this.membershipBuilder = membershipBuilder;
         this.modelledSystemsRepository = modelledSystemsRepository;
      }
      
      public IEnumerable<PlannedSystemId> GetIdsOfSystemsNoLongerAMemberOf(ComponentToImport componentToImport)
      {
         // The occurrence id is converted with Convert.ToInt32 before it is compared to the
         // membership's occurrence id in the filter.
         var filter = DbFilter.For<SystemOccurrenceMap>(fb => fb.Where(m => m.Occurrence.Id).IsEqualTo(ToInt32(componentToImport.OccurrenceInDb.Value.Id.Value)));
         // Including loads each membership's System so its Id can be read when the
         // PlannedSystemIds are built.
         var inDbMemberships = membershipBuilder.Filter(filter).Including(b => b.System).Get();
         var linkedModelledSystems = modelledSystemsRepository.GetLinkedTo(inDbMemberships.Select(m => new PlannedSystemId {Value = m.System.Id.ToString(), })).ToList();
         var linkedInDbSystemIds = linkedModelledSystems
                                  .Where(rms => rms.Item.Status == RequestStatus.Imported)
                                  .Select(rms => rms.RelatedTo)
                                  .ToList();

         // Except also removes duplicates, so related ids 5, 7, 7 with a current system of 5 yield
         // just 7.
         var systemsToDeleteOccurrenceFrom = linkedInDbSystemIds
                                            .Except(new[] { componentToImport.SystemIdInDb.Value })
                                            .ToList();

         return systemsToDeleteOccurrenceFrom.Select(i => new PlannedSystemId {Value = i.ToString(), });
      }
   }
}
