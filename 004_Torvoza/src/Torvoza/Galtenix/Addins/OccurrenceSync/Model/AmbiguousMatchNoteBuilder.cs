/*
 * Builds the note for an ambiguous match. It takes the description of the first
 * AmbiguousMatchResult found among the reported results of all failed occurrences, and indents
 * every line of it. As a ResultNoteBuilderBase, it can be chained with other builders through
 * SetNext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    public class AmbiguousMatchNoteBuilder<TExternalInstance> :
        ResultNoteBuilderBase<TExternalInstance>
        where TExternalInstance : IExternalItem
    {
        private readonly byte indentStep;
        private readonly byte indentLevel;

        public AmbiguousMatchNoteBuilder(byte indentStep, byte indentLevel) :
            base()
        {
            this.indentStep = indentStep;
            this.indentLevel = indentLevel;
        }

        protected override string CreateComplexNote(
            IDictionary<ILinkedToExternalItem<TExternalInstance>, ISyncedItemResultContainer> failedOccurrences,
            AttributeConfiguration instanceConfig)
        {
            // Only the first ambiguity result counts, in the dictionary's enumeration order. If
            // there is none, the note is empty and the chain adds no separator for it.
            var ambiguityErrorDescription = failedOccurrences.SelectMany(
                    occurrenceRecord => occurrenceRecord.Value.ReportedResults)
                .OfType<AmbiguousMatchResult>()
                .FirstOrDefault();

            // The indent is indentLevel times indentStep spaces, so level 2 with step 4 gives 8.
            // It is placed before the first line and after each newline.
            return ambiguityErrorDescription == null ?
                string.Empty
                : new string(' ', this.indentLevel * this.indentStep) +
                    ambiguityErrorDescription.ErrorDescription.Replace(
                        "\n",
                        "\n" + new string(' ', this.indentLevel * this.indentStep));
        }
    }
}
