/*
 * Chains note builders backwards: each builder keeps a link to the one before it. CreateNote gives
 * its own note first, followed by the notes of all earlier builders.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Integration.Concepts.Configurations;

    public abstract class ResultNoteBuilderBase<TExternalInstance>
        where TExternalInstance : IExternalItem
    {
        private ResultNoteBuilderBase<TExternalInstance> previousNotesBuilder;

        protected abstract string CreateComplexNote(
            IDictionary<ILinkedToExternalItem<TExternalInstance>, ISyncedItemResultContainer> failedOccurrences,
            AttributeConfiguration instanceConfig);

        public ResultNoteBuilderBase<TExternalInstance> SetNext(
            ResultNoteBuilderBase<TExternalInstance> notesBuilder)
        {
            // Links the argument back to this builder and returns the argument. So
            // a.SetNext(b).SetNext(c) yields c, whose CreateNote gives c's note, then b's, then
            // a's. Any earlier link of the argument is replaced.
            notesBuilder.previousNotesBuilder = this;
            return notesBuilder;
        }

        public string CreateNote(
            IDictionary<ILinkedToExternalItem<TExternalInstance>, ISyncedItemResultContainer> failedOccurrences,
            AttributeConfiguration instanceConfig)
        {
            var note = this.CreateComplexNote(failedOccurrences, instanceConfig);
            if (this.previousNotesBuilder != null)
            {
                var previousNote = this.previousNotesBuilder.CreateNote(failedOccurrences, instanceConfig);
                // The blank-line separator goes in only when both parts have visible text, so an
                // empty note leaves no stray blank lines.
                var separator = !string.IsNullOrWhiteSpace(note) && !string.IsNullOrWhiteSpace(previousNote) ?
                    "\n\n" : string.Empty;
                note += separator + previousNote;
            }

            return note;
        }
    }
}
