/*
 * Collects the attributes whose values differed between the result's model items and turns them
 * into a DiscrepantValuesNote table when any exist.
 */
using System.Collections.Generic;
using Integration.Concepts.Syncing.Results;
using System.Linq;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    ///     Container that groups together results of multiple discrepant values of instances to Occurrences.
    /// </summary>
    public class DiscrepantValuesResultContainer : ResultContainer
    {
        private readonly IList<DiscrepantValuesResult> discrepantAttributes;

        public DiscrepantValuesResultContainer(IEnumerable<DiscrepantValuesResult> discrepantAttributes)
        {
            this.discrepantAttributes = discrepantAttributes as IList<DiscrepantValuesResult> ??
                                        discrepantAttributes.ToList();
        }

        /// <summary>
        /// An empty list counts as Completed, so a container without discrepancies reports no
        /// problem.
        /// </summary>
        public override ResultCategory Status
        {
            get { return discrepantAttributes.Any() ? ResultCategory.DiscrepantValues : ResultCategory.Completed; }
        }

        public override string GetExceptionNote(byte indentStep, byte indentLevel)
        {
            if (!discrepantAttributes.Any())
            {
                return string.Empty;
            }

            // Attributes are deduplicated by StringId so that each differing attribute becomes one
            // column even when several results name it; ModelItems supply the rows.
            var note = new DiscrepantValuesNote(discrepantAttributes
                .Select(r => r.ExternalConfigurationAttribute).DistinctByOrEmpty(a => a.StringId), ModelItems);
            // Passes level before step, matching AsString, although this method receives step
            // first.
            return note.AsString(indentLevel, indentStep);
        }
    }
}
