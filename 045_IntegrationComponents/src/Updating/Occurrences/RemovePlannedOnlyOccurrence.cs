
/*
 * Plan command carrying an occurrence ID, with ranking 30.
 */
namespace Integration.Components.Updating.Occurrences
{
  public class RemovePlannedOnlyOccurrence : AggregatableSimplePlanCommand
  {
    public int OccurrenceId { get; set; }

    public override int Ranking => 30;
  }
}
