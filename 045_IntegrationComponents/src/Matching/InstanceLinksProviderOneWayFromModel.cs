/*
 * Builds instance links for a scope starting only from the modelled side. Each modelled instance
 * in the scope is paired with the planned occurrences the repository links to it. Each planned
 * occurrence in the scope that is left without such a pairing is paired with a Missing
 * placeholder. Repeated modelled/planned id pairs are then collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Components.Concepts;

namespace Integration.Components.Matching
{
  public class InstanceLinksProviderOneWayFromModel
  {
    private readonly IPlannedOccurrencesRepository repositoryPlanned;

    public InstanceLinksProviderOneWayFromModel(IPlannedOccurrencesRepository repositoryPlanned)
    {
      this.repositoryPlanned = repositoryPlanned;
    }

    public IEnumerable<IInstanceLink> MatchInScope(IInstancesAndOccurrencesScope scope)
    {
      var modelledInstances = scope.GetModelledInstances().AsList();

      var plannedOccurrences = scope.GetPlannedOccurrences().AsList();

      // GetMatching throws if the repository links an occurrence to a modelled id outside the
      // scope.
      var linkedToModelledInstances = repositoryPlanned
        .GetLinkedTo(modelledInstances.Select(x => x.Id))
        .Select(x => new { ID = x.RelatedTo, POccurrence = x.Item })
        .Select(x => new
        {
          Modelled = GetMatching(x.ID, modelledInstances),
          Planned = x.POccurrence
        })
        .AsList();

      // Each scope occurrence is checked against every linked pair; for example, occurrences P1
      // and P2 with only P1 linked add (Empty/Missing, P2).
      var notLinkedModelled = plannedOccurrences
        .Where(p => !linkedToModelledInstances.Any(m => m.Planned.Id == p.Id))
        .AsList()
        .Select(plannedOccurrenceInfo => new
        {
          Modelled = new ModelledInstanceInfo { Id = ModelledInstanceId.Empty, Status = RequestStatus.Missing, Description = string.Empty },
          Planned = plannedOccurrenceInfo
        }).AsList();

      return linkedToModelledInstances
        .Concat(notLinkedModelled)
        .AsList()
        .DistinctByOrEmpty(x => new { ModelledId = x.Modelled.Id, PlannedId = x.Planned.Id })
        .AsList()
        .Select(x => new InstanceLink { Modelled = x.Modelled, Planned = x.Planned })
        .AsList();
    }

    private static ModelledInstanceInfo GetMatching(
     ModelledInstanceId id,
     IEnumerable<ModelledInstanceInfo> instances)
    {
      return instances.First(p => p.Id.Equals(id));
    }
  }
}
