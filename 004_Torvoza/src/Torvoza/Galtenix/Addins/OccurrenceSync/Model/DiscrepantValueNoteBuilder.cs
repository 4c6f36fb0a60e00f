/*
 * Builds the part of a sync result note that lists occurrences whose linked external instances
 * disagree on attribute values. DiscrepantValueNoteBuilder scans each failed occurrence for
 * DiscrepantValuesResultCollector results, gathers the differing attributes and the occurrence's
 * external instances, and hands both to a DiscrepantValuesNote. That note sorts the instances into
 * groups, measures the widest label, quantity and "attribute = value" text per column, and renders
 * an indented header line followed by one padded row per group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Addins.Classes;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// The indent step and level are stored once here and passed to every DiscrepantValuesNote this
    /// builder renders.
    /// </summary>
    public class DiscrepantValueNoteBuilder<TExternalInstance> : ResultNoteBuilderBase<TExternalInstance> where TExternalInstance : IExternalItem
    {
        private readonly byte indentStep;
        private readonly byte indentLevel;

        public DiscrepantValueNoteBuilder(byte indentStep, byte indentLevel)
        {
            this.indentStep = indentStep;
            this.indentLevel = indentLevel;
        }

        protected override string CreateComplexNote(IDictionary<ILinkedToExternalItem<TExternalInstance>, ISyncedItemResultContainer> failedOccurrences, AttributeConfiguration instanceConfig)
        {
            StringBuilder note = new StringBuilder();

            foreach (
                KeyValuePair<ILinkedToExternalItem<TExternalInstance>, ISyncedItemResultContainer> pair in
                    failedOccurrences)
            {
                ILinkedToExternalItem<TExternalInstance> linkedOccurrence = pair.Key;
                ISyncedItemResultContainer resultComponents = pair.Value;
                // Occurrences without any discrepant-value collector add nothing to the note, not
                // even an empty line.
                if (resultComponents.ReportedResults.OfType<DiscrepantValuesResultCollector>().Any())
                {
                    // Only collectors of type DifferentValues contribute attributes, deduplicated
                    // by StringId so one attribute reported by several collectors becomes a single
                    // column.
                    List<IExternalAttributeDefinition> errorAttributes =
                        resultComponents.ReportedResults.OfType<DiscrepantValuesResultCollector>()
                            .Where((r) => r.Type == SyncResultType.DifferentValues)
                            .Select((r) => r.ExternalConfigurationAttribute).Distinct(
                                (a) => a.StringId)
                            .ToList();
                    // A list of external elements takes precedence over a single element; with
                    // neither, the note gets no groups and renders as an empty string.
                    List<TExternalInstance> relevantExternalInstances = !ReferenceEquals(null,
                        linkedOccurrence.ExternalElements)
                        ? linkedOccurrence.ExternalElements.ToList()
                        : !ReferenceEquals(null, linkedOccurrence.ExternalElement)
                            ? new List<TExternalInstance> {linkedOccurrence.ExternalElement}
                            : new List<TExternalInstance>();
                    DiscrepantValuesNote<TExternalInstance> discrepantValuesNote =
                        new DiscrepantValuesNote<TExternalInstance>(
                            errorAttributes,
                            relevantExternalInstances);
                    // Padding is always requested here, so rows come out as aligned columns.
                    note.AppendLine(discrepantValuesNote.AsString(indentLevel, indentStep, true));
                }
            }
            return note.ToString();
        }
    }

    /// <summary>
    /// Column widths are computed once in the constructor from the groups, so AsString only formats
    /// and never re-measures.
    /// </summary>
    public class DiscrepantValuesNote<TExternalItem>
        where TExternalItem : IExternalItem
    {
        private readonly int labelCellSize;
        private readonly int quantityCellSize;
        /// <summary>
        /// Maps each attribute to the widest rendered "label = value" text seen for it across all
        /// groups.
        /// </summary>
        private readonly IDictionary<IExternalAttributeDefinition, int> attributeCells;

        public DiscrepantValuesNote(IEnumerable<IExternalAttributeDefinition> relevantAttributes,
            IEnumerable<TExternalItem> relevantExternalItems)
        {
            int maxQuantityCellSize = 0;
            int maxLabelCellSize = 0;
            // Every width starts at 0 and only grows as groups are measured below.
            attributeCells = relevantAttributes.ToDictionary(a => a, a => 0);
            InvolvedGroupsOfInstances =
                GroupOfItemsByParameters<TExternalItem>.ExtractGroups(relevantExternalItems, attributeCells.Keys)
                    .ToList();
            foreach (IGroupOfInstancesByParameters involvedGroup in InvolvedGroupsOfInstances)
            {
                // Quantity width is its invariant-culture digit count, e.g. a group of 120
                // instances needs 3 characters.
                maxQuantityCellSize = System.Math.Max(maxQuantityCellSize,
                    involvedGroup.Quantity.ToString(System.Globalization.CultureInfo.InvariantCulture).Length);
                maxLabelCellSize = System.Math.Max(maxLabelCellSize, involvedGroup.Label.Length);
                // The keys are copied to a list first so the loop does not enumerate the
                // dictionary it is writing to.
                foreach (IExternalAttributeDefinition externalAttribute in attributeCells.Keys.ToList())
                {
                    ExternalItemParameterWrapper wrappedElementValue =
                        new ExternalItemParameterWrapper(involvedGroup, externalAttribute);
                    // For example, an attribute labelled Color with value Red renders as Color =
                    // "Red", which is 13 characters, and becomes the width unless another group's
                    // text is longer.
                    if (wrappedElementValue.FullLength > attributeCells[externalAttribute])
                    {
                        attributeCells[externalAttribute] = wrappedElementValue.FullLength;
                    }
                }
            }
            labelCellSize = maxLabelCellSize;
            quantityCellSize = maxQuantityCellSize;
        }

        public string ResultDescription
        {
            get { return "Several parameters were not exported from the model, because they had different values. The occurrence has to be split in order to store the values in galteNix"; }
        }

        private IList<IGroupOfInstancesByParameters> InvolvedGroupsOfInstances { get; set; }

        public string AsString(byte indentLevel, byte indentStep, bool padding = false)
        {
            StringBuilder note = new StringBuilder();
            // Returning early also keeps the Aggregate below from running on an empty sequence,
            // which would throw.
            if (InvolvedGroupsOfInstances.Count <= 0)
            {
                return string.Empty;
            }

            // The header is indented by indentLevel * indentStep spaces, e.g. level 2 with step 2
            // gives 4 spaces.
            note.Append(new string(' ', indentLevel * indentStep)).Append(ResultDescription).AppendLine(":");
            // Rows sit one level deeper, so with level 2 and step 2 each starts with 6 spaces;
            // rows are joined with "\n" rather than the platform newline.
            string rows = InvolvedGroupsOfInstances.Select((g) =>
                g.AsString(attributeCells, quantityCellSize, labelCellSize, padding))
                .Select(row => new string(' ', (indentLevel + 1) * indentStep) + row)
                .Aggregate((accumulator, iterator) => accumulator + "\n" + iterator);
            note.AppendLine(rows);

            return note.ToString();
        }
    }
}
