/*
 * Simple sync command pairing an occurrence ID with instance strings.
 */
using System.Collections.Generic;
using Infrastructure.Framework.Commands;

namespace Integration.Components.Updating.Occurrences
{
  public class SyncOccurrence : Command, ISyncModelAndPlan, IAmSimple
  {
    public int OccurrenceId { get; set; }
    public IEnumerable<string> Instances { get; set; }
  }
}
