/*
 * Turns a set of sync change counts into readable summaries. Message evaluates the general note
 * parts in order and keeps those whose condition holds. Two of those parts each join the matching
 * instance or occurrence sub-parts with commas. The kept notes are joined with a semicolon and a
 * blank line and finished with ConcatWith("."). GeneralNote builds a separate one-sentence summary
 * against an instance total given by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infrastructure.Extensions;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public class SyncChangesStringBuilder
    {
        private readonly ISyncChanges changes;
        /// <summary>
        /// Set on the first read of Message and reused afterwards. Counts that change after that
        /// first read are not reflected.
        /// </summary>
        private string message;

        /// <summary>
        /// Both delegates take the builder as an argument because field initializers cannot refer
        /// to the instance. This lets the array fields below read changes.
        /// </summary>
        private class NotePart
        {
            public Predicate<SyncChangesStringBuilder> Condition { get; set; }

            public Func<SyncChangesStringBuilder, string> Note { get; set; }
        }

        /// <summary>
        /// Instance notes: placed, then deleted. Created 1 and deleted 2 give "1 instance has been
        /// placed in the model, 2 instances have been deleted from the model".
        /// </summary>
        private readonly IEnumerable<NotePart> instanceNoteParts = new[]
        {
            new NotePart
            {
                Condition = self => self.changes.CreatedInstancesCount > 0,
                Note = self => string.Format("{0} instance{1} {2} placed in the model",
                    self.changes.CreatedInstancesCount,
                    self.changes.CreatedInstancesCount > 1 ? "s" : string.Empty,
                    self.changes.CreatedInstancesCount > 1 ? "have been" : "has been")
            },
            new NotePart
            {
                Condition = self => self.changes.DeletedInstancesCount > 0,
                Note = self => string.Format("{0} instance{1} {2} deleted from the model",
                    self.changes.DeletedInstancesCount,
                    self.changes.DeletedInstancesCount > 1 ? "s" : string.Empty,
                    self.changes.DeletedInstancesCount > 1 ? "have been" : "has been")
            }
        };

        /// <summary>
        /// Occurrence notes in order: created, deleted, split, quantity changed. The split note
        /// needs both split counts above zero. For example, 2 originals split into 5 give "2
        /// occurrences have been split into 5".
        /// </summary>
        private readonly IEnumerable<NotePart> occurrenceNoteParts = new[]
        {
            new NotePart
            {
                Condition = self => self.changes.CreatedOccurrencesCount > 0,
                Note = self => string.Format("{0} occurrence{1} {2} created",
                    self.changes.CreatedOccurrencesCount,
                    self.changes.CreatedOccurrencesCount > 1 ? "s" : string.Empty,
                    self.changes.CreatedOccurrencesCount > 1 ? "have been" : "has been")
            },
            new NotePart
            {
                Condition = self => self.changes.DeletedOccurrencesCount > 0,
                Note = self => string.Format("{0} occurrence{1} {2} deleted",
                    self.changes.DeletedOccurrencesCount,
                    self.changes.DeletedOccurrencesCount > 1 ? "s" : string.Empty,
                    self.changes.DeletedOccurrencesCount > 1 ? "have been" : "has been")
            },
            new NotePart
            {
                Condition = self => self.changes.SplitIntoCount > 0 && self.changes.ToBeSplitOriginalCount > 0,
                Note = self => string.Format("{0} occurrence{1} {2} split into {3}",
                    self.changes.ToBeSplitOriginalCount,
                    self.changes.ToBeSplitOriginalCount > 1 ? "s" : string.Empty,
                    self.changes.ToBeSplitOriginalCount > 1 ? "have been" : "has been",
                    self.changes.SplitIntoCount)
            },
            new NotePart
            {
                Condition = self => self.changes.QuantityChangedCount > 0,
                Note = self => string.Format("planned quantity has been changed in {0} occurrence{1}",
                    self.changes.QuantityChangedCount,
                    self.changes.QuantityChangedCount > 1 ? "s" : string.Empty)
            }
        };

        /// <summary>
        /// Order fixes the output: the plain synchronized note, then the instance notes, then the
        /// occurrence notes, then the linked note.
        /// </summary>
        private readonly IList<NotePart> generalNoteParts = new[]
        {
            new NotePart
            {
                // Appears only when nothing was created, deleted or had its quantity changed, so
                // it never sits beside those notes. Its closing word is always the plural
                // "occurrences".
                Condition = self => self.changes.SyncedInstancesCount > 0 && self.changes.CreatedInstancesCount == 0
                    && self.changes.CreatedOccurrencesCount == 0 && self.changes.DeletedInstancesCount == 0
                        && self.changes.DeletedOccurrencesCount == 0 && self.changes.QuantityChangedCount == 0,
                Note = self => string.Format("{0} instance{1} {2} synchronized with {3} occurrences",
                    self.changes.SyncedInstancesCount,
                    self.changes.SyncedInstancesCount != 1 ? "s" : string.Empty,
                    self.changes.SyncedInstancesCount != 1 ? "have been" : "has been",
                    self.changes.SyncedOccurrencesCount)
            },
            new NotePart
            {
                Condition = self => self.instanceNoteParts.Any(part => part.Condition(self)),
                Note = self => self.instanceNoteParts.Where(part => part.Condition(self))
                    .Select(part => part.Note(self))
                    .Aggregate((start, next) => start + ", " + next)
            }, 
            new NotePart
            {
                Condition = self => self.occurrenceNoteParts.Any(part => part.Condition(self)),
                Note = self => self.occurrenceNoteParts.Where(part => part.Condition(self))
                    .Select(part => part.Note(self))
                    .Aggregate((start, next) => start + ", " + next)
            }, 
            new NotePart
            {
                Condition = self => self.changes.LinkedInstancesCount > 0 && self.changes.LinkedOccurrencesCount > 0,
                Note = self => string.Format("{0} instance{1} {2} linked to {3} occurrence{4}",
                    self.changes.LinkedInstancesCount,
                    self.changes.LinkedInstancesCount > 1 ? "s" : string.Empty,
                    self.changes.LinkedInstancesCount > 1 ? "have been" : "has been",
                    self.changes.LinkedOccurrencesCount,
                    self.changes.LinkedOccurrencesCount > 1 ? "s" : string.Empty)
            }
        };

        public SyncChangesStringBuilder(ISyncChanges changes)
        {
            this.changes = changes;
        }

        public string Message
        {
            get
            {
                // Aggregate without a seed throws on an empty sequence, which is why the Any check
                // comes first. With 3 synced instances, 4 synced occurrences and everything else
                // at zero, the text is "3 instances have been synchronized with 4 occurrences"
                // followed by the ending from ConcatWith. With every count at zero, it is "Nothing
                // has been changed.".
                if (string.IsNullOrEmpty(message))
                    return 
                        message =
                            (generalNoteParts.Any(part => part.Condition(this))
                                ? generalNoteParts.Where(part => part.Condition(this))
                                    .Select(part => part.Note(this))
                                    .Aggregate((start, next) => start + ";\n\n" + next)
                                    .ConcatWith(".")
                                : "Nothing has been changed.");

                return message;
            }
        }

        /// <summary>
        /// Builds the detail clauses first, then uses them only if the final condition selects
        /// them.
        /// </summary>
        public string GeneralNote(int instacesCount)
        {
            StringBuilder sb = new StringBuilder();
            // Turns into ", " after the first clause that is written, so later clauses are joined
            // by commas.
            string separator = " ";

            if (changes.ExistingOccurrencesCount > 0)
            {
                // With 6 existing occurrences and 1 split into 3, this writes "6 have been planned
                // originally (1 has been split into 3)".
                sb.AppendFormat("{0} {1} planned originally{2}",
                    changes.ExistingOccurrencesCount,
                    changes.ExistingOccurrencesCount == 1 ? "has been" : "have been",
                        changes.ToBeSplitOriginalCount > 0 && changes.SplitIntoCount > 0
                        ? string.Format(" ({0} {1} split into {2})",
                            changes.ToBeSplitOriginalCount,
                            changes.ToBeSplitOriginalCount == 1 ? "has been" : "have been",
                            changes.SplitIntoCount)
                            : string.Empty);
                separator = ", ";
            }
            if (changes.CreatedOccurrencesCount > 0)
            {
                sb.Append(separator).AppendFormat("{0} {1} created",
                    changes.CreatedOccurrencesCount,
                    changes.CreatedOccurrencesCount == 1 ? "has been" : "have been");
                separator = ", ";
            }
            if (changes.DeletedOccurrencesCount > 0)
                sb.Append(separator).AppendFormat("{0} {1} deleted",
                    changes.DeletedOccurrencesCount,
                    changes.DeletedOccurrencesCount == 1 ? "has been" : "have been");

            // Kept outside the detail clauses and appended after the closing period with its own
            // leading space, so it shows whenever any quantity changed.
            var qtyMsg = changes.QuantityChangedCount > 0
                ? string.Format(" Planned quantity has been changed in {0} occurrence{1}.",
                    changes.QuantityChangedCount, changes.QuantityChangedCount != 1 ? "s" : string.Empty)
                : string.Empty;
            // Example: 3 of 4 instances synced with 5 of 6 existing occurrences gives "3 of 4
            // instances have been synchronized with 5 Item occurrences planned in galteNix: 6 have
            // been planned originally.".
            return string.Format("{0} of {1} instance{2} {3} synchronized with {4} Item occurrence{5} planned in galteNix{6}.{7}",
                changes.SyncedInstancesCount,
                instacesCount,
                instacesCount != 1 ? "s" : string.Empty,
                changes.SyncedInstancesCount == 1 ? "has been" : "have been",
                changes.SyncedOccurrencesCount,
                changes.SyncedOccurrencesCount != 1 ? "s" : string.Empty,
                    changes.SyncedOccurrencesCount != changes.ExistingOccurrencesCount
                            && changes.SyncedOccurrencesCount > 0
                            || changes.DeletedInstancesCount > 0
                            || changes.DeletedOccurrencesCount > 0 || changes.ToBeSplitOriginalCount > 0
                        ? string.Format(": {0}",
                            sb.ToString())
                        : string.Empty, qtyMsg);
        }
    }
}
