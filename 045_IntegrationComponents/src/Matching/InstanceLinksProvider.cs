/*
 * Builds modelled-to-planned instance links for a group of systems by matching in both directions.
 * It loads the modelled and planned instances related to the systems, then asks each repository
 * which instances on the other side link to them. The two resulting link lists are merged so that
 * each modelled/planned id pair appears once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Components.Concepts;

namespace Integration.Components.Matching
{
  public class InstanceLinksProvider
  {
    private readonly IModelledInstancesRepository repositoryModelled;
    private readonly IPlannedOccurrencesRepository repositoryPlanned;

    public InstanceLinksProvider(
      IModelledInstancesRepository repositoryModelled,
      IPlannedOccurrencesRepository repositoryPlanned)
    {
      this.repositoryModelled = repositoryModelled;
      this.repositoryPlanned = repositoryPlanned;
    }

    /// <summary>
    /// <paramref name="systems"/> should contain all modelled and planned systems
    /// because we match instances in system-requirements scope.
    /// </summary>
    public IEnumerable<IInstanceLink> MatchInScope(IEnumerable<SystemModelledVsPlanned> systems)
    {
      if (systems == null) throw new ArgumentNullException("systems");

      // Materialised once because the systems are enumerated twice, once for each repository
      // query.
      var systemsList = systems.ToList();

      // Systems without a modelled side are skipped, and each related entry holds a collection of
      // instances that is flattened into one list.
      var modelledInstances = repositoryModelled
        .GetRelatedTo(systemsList.Where(s => s.Modelled != null).Select(s => s.Modelled.Id))
        .SelectMany(x => x.Item)
        .ToList();

      var plannedInstances = repositoryPlanned
        .GetRelatedTo(systemsList.Where(s => s.Planned != null).Select(s => s.Planned.Id))
        .SelectMany(x => x.Item)
        .ToList();

      // Planned-to-modelled direction: for each planned instance the repository returns its linked
      // modelled instances, and x.ID is the planned id used to look the occurrence back up.
      var linkedToModelledInstances = repositoryModelled
       .GetLinkedTo(plannedInstances.Select(x => x.Id))
       .Select(x => new { ID = x.RelatedTo, MInstances = x.Item })
       .SelectMany(x =>
       {
         // A planned instance with no modelled link still gets a row, paired with a placeholder
         // whose id is ModelledInstanceId.Empty and status Missing; for example, P1 with no links
         // yields (Empty, P1).
         if (!x.MInstances.Any())
         {
           return
             new[]
             {
               new
               {
                 Modelled = new ModelledInstanceInfo { Id = ModelledInstanceId.Empty, Status = RequestStatus.Missing, Description = string.Empty },
                 Planned = GetMatching(x.ID, plannedInstances)
               }
             };
         }

         // One row per linked modelled instance, so P2 linked to M1 and M3 yields (M1, P2) and
         // (M3, P2).
         return x.MInstances.Select(mInst => new { Modelled = mInst, Planned = GetMatching(x.ID, plannedInstances) });
       })
       .ToList();

      // Modelled-to-planned direction: each entry holds one planned occurrence and the modelled id
      // it links to, and GetMatching throws if that id is not among the loaded modelled instances.
      var linkedToPlannedOccurrences = repositoryPlanned
        .GetLinkedTo(modelledInstances.Select(x => x.Id))
        .Select(x => new { ID = x.RelatedTo, POccurrence = x.Item })
        .Select(x => new
        {
          Modelled = GetMatching(x.ID, modelledInstances),
          Planned = x.POccurrence
        })
        .ToList();

      // We want to make link, with the distinct ModelledInstanceInfo.Id and PlannedOccurrenceInfo.Id
      return linkedToPlannedOccurrences
        .UnionWith(linkedToModelledInstances, x => x.Modelled.Id, x => x.Planned.Id)
        .Select(x => new InstanceLink {Modelled = x.Modelled, Planned = x.Planned})
        .ToList();
    }

    /// <summary>
    /// Uses First, so it throws InvalidOperationException when no occurrence has the id.
    /// </summary>
    private static PlannedOccurrenceInfo GetMatching(
      PlannedOccurrenceId id,
      IEnumerable<PlannedOccurrenceInfo> occurrences)
    {
      return occurrences.First(p => p.Id.Equals(id));
    }

    /// <summary>
    /// Same lookup for modelled instances, which also throws when nothing matches.
    /// </summary>
    private static ModelledInstanceInfo GetMatching(
     ModelledInstanceId id,
     IEnumerable<ModelledInstanceInfo> instances)
    {
      return instances.First(p => p.Id.Equals(id));
    }
  }
}
