/*
 * Plan command carrying an occurrence ID and instance strings, ranked 20, below the removal
 * command's 30.
 */
using System.Collections.Generic;

namespace Integration.Components.Updating.Occurrences
{
  public class UpdateOccurenceQuantityToMatchModel : AggregatableSimplePlanCommand
  {
    public int OccurrenceId { get; set; }

    public IEnumerable<string> Instances { get; set; }

    public override int Ranking => 20;
  }
}
