/*
 * Collects counters from a synchronization run and turns them into a readable summary. Callers set
 * the counters, then read GeneralNote. GeneralNote tests each entry of generalNoteParts in order
 * and joins the texts of those whose condition holds. Two of those entries are themselves built
 * from the instance and occurrence part lists, joined with commas, so the summary has up to four
 * paragraphs. Each part is a NotePart that pairs a condition with a text function, both taking the
 * container as an argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Infrastructure.Extensions;

    public class SyncResultContainer
    {

        #region Properties
        /// <summary>
        /// Plain settable counters with no checks. GeneralNote reads them on every access, so the
        /// summary reflects their values at that moment.
        /// </summary>
        public int linkedInstancesCount { get; set; }
        public int linkedOccurrencesCount { get; set; }
        public int createdInstancesCount { get; set; }
        public int deletedInstancesCount { get; set; }
        public int syncedInstancesCount { get; set; }
        public int syncedOccurrencesCount { get; set; }
        public int toBeSplitOriginalCount { get; set; }
        public int splitIntoCount { get; set; }
        public int existingOccurrencesCount { get; set; }
        public int deletedOccurrencesCount { get; set; }
        public int createdOccurrencesCount { get; set; }
        public int quantityChangedCount { get; set; }
        public string ResultNotes { get; set; }
        public string GeneralNote
        {
            get
            {
                // When no part applies, for example with every counter at zero, a fixed sentence
                // is returned. This also keeps the Aggregate below away from an empty sequence,
                // where it would throw.
                if (!this.generalNoteParts.Any(part => part.Condition(this)))
                {
                    return "Nothing has been changed.";
                }

                // Example: createdInstancesCount 2 and deletedOccurrencesCount 1, all else zero,
                // selects the second and third parts. These are joined with a semicolon and a
                // blank line into '2 objects were placed in the model' and '1 occurrence was
                // deleted', then passed to ConcatWith with a period.
                return
                    this.generalNoteParts
                    .Where(part => part.Condition(this))
                    .Select(part => part.Note(this))
                    .Aggregate((start, next) => start + ";\n\n" + next)
                    .ConcatWith(".");
            }
        }
        #endregion

        #region Report strings composition information

        /// <summary>
        /// Instance-level parts. GeneralNote does not read them directly; the second general part
        /// joins those that apply with commas.
        /// </summary>
        private readonly IEnumerable<NotePart> instanceNoteParts = new NotePart[]
        {
            new NotePart()
            {
                // Each condition requires a count above zero, so the text only ever sees 1, giving
                // the singular 'object was', or more, giving the plural 'objects were'.
                Condition = self => self.createdInstancesCount > 0,
                Note = self => string.Format("{0} object{1} {2} placed in the model",
                                                  self.createdInstancesCount,
                                                  self.createdInstancesCount > 1 ?
                                                    "s" :
                                                    string.Empty,
                                                  self.createdInstancesCount > 1 ?
                                                    "were" :
                                                    "was")
            },
            new NotePart()
            {
                Condition = self => self.deletedInstancesCount > 0,
                Note = self => string.Format("{0} object{1} {2} deleted from the model",
                                                  self.deletedInstancesCount,
                                                  self.deletedInstancesCount > 1 ?
                                                    "s" :
                                                    string.Empty,
                                                  self.deletedInstancesCount > 1 ?
                                                    "were" :
                                                    "was")
            }
        };

        /// <summary>
        /// Occurrence-level parts, listed in the order they are reported. The third general part
        /// joins those that apply with commas.
        /// </summary>
        private readonly IEnumerable<NotePart> occurrenceNoteParts = new NotePart[]
        {
            new NotePart()
            {
                // Each occurrence part tests only its own counts. The split part needs both
                // toBeSplitOriginalCount and splitIntoCount above zero and reads, for example, '2
                // occurrences were split into 5'. The quantity part says only how many occurrences
                // changed.
                Condition = self => self.createdOccurrencesCount > 0,
                Note = self => string.Format("{0} occurrence{1} {2} created",
                                                  self.createdOccurrencesCount,
                                                  self.createdOccurrencesCount > 1 ?
                                                    "s" :
                                                    string.Empty,
                                                  self.createdOccurrencesCount > 1 ?
                                                    "were" :
                                                    "was")
            },
            new NotePart()
            {
                Condition = self => self.deletedOccurrencesCount > 0,
                Note = self => string.Format("{0} occurrence{1} {2} deleted",
                                                  self.deletedOccurrencesCount,
                                                  self.deletedOccurrencesCount > 1 ?
                                                    "s" :
                                                    string.Empty,
                                                  self.deletedOccurrencesCount > 1 ?
                                                    "were" :
                                                    "was")
            },
            new NotePart()
            {
                Condition = self => self.splitIntoCount > 0 && self.toBeSplitOriginalCount > 0,
                Note = self => string.Format("{0} occurrence{1} {2} split into {3}",
                                                  self.toBeSplitOriginalCount,
                                                  self.toBeSplitOriginalCount > 1 ?
                                                    "s" :
                                                    string.Empty,
                                                  self.toBeSplitOriginalCount > 1 ?
                                                    "were" :
                                                    "was",
                                                  self.splitIntoCount)
            },
            new NotePart()
            {
                Condition = self => self.quantityChangedCount > 0,
                Note = self => string.Format("planned quantity has been changed in {0} occurrence{1}",
                                                  self.quantityChangedCount,
                                                  self.quantityChangedCount > 1 ?
                                                    "s" :
                                                    string.Empty)
            }
        };

        /// <summary>
        /// The order here is the paragraph order in GeneralNote. Instance field initializers cannot
        /// use 'this', so every lambda takes the container as 'self' and runs only when GeneralNote
        /// is read. That is also why reaching instanceNoteParts and occurrenceNoteParts through
        /// self works regardless of field initialization order.
        /// </summary>
        private readonly IList<NotePart> generalNoteParts = new NotePart[]
        {
            new NotePart()
            {
                // The plain synchronization sentence appears only when something was synced and
                // nothing was created, deleted or changed in quantity. Its plural test is != 1, so
                // counts of 1 and 3 give '1 object was synchronized with 3 occurrences'. Linked
                // counts are not tested, so the linked part can still follow this sentence.
                Condition = self => self.syncedInstancesCount > 0 &&
                    self.createdInstancesCount == 0 &&
                    self.createdOccurrencesCount == 0 &&
                    self.deletedInstancesCount == 0 &&
                    self.deletedOccurrencesCount == 0 &&
                    self.quantityChangedCount == 0,
                Note = self => string.Format("{0} object{1} {2} synchronized with {3} occurrences",
                                                  self.syncedInstancesCount,
                                                  self.syncedInstancesCount != 1 ?
                                                    "s" :
                                                    string.Empty,
                                                  self.syncedInstancesCount != 1 ?
                                                    "were" :
                                                    "was",
                                                  self.syncedOccurrencesCount)
            },
            new NotePart()
            {
                Condition = self => self.instanceNoteParts.Any(part => part.Condition(self)),
                Note = self => self.instanceNoteParts.Where(part => part.Condition(self))
                                      .Select(part => part.Note(self))
                                      .Aggregate((start, next) => start + ", " + next)
            },
            new NotePart()
            {
                Condition = self => self.occurrenceNoteParts.Any(part => part.Condition(self)),
                Note = self => self.occurrenceNoteParts.Where(part => part.Condition(self))
                                      .Select(part => part.Note(self))
                                      .Aggregate((start, next) => start + ", " + next)
            },
            new NotePart()
            {
                Condition = self => self.linkedInstancesCount > 0 && self.linkedOccurrencesCount > 0,
                Note = self => string.Format("{0} object{1} {2} linked to {3} occurrence{4}",
                                                  self.linkedInstancesCount,
                                                  self.linkedInstancesCount > 1 ?
                                                    "s" :
                                                    string.Empty,
                                                  self.linkedInstancesCount > 1 ?
                                                    "were" :
                                                    "was",
                                                  self.linkedOccurrencesCount,
                                                  self.linkedOccurrencesCount > 1 ?
                                                    "s" :
                                                    string.Empty)
            }
        };

        #region Private types

        /// <summary>
        /// Pairs a test on the container with the text to show when the test passes. Note is only
        /// ever called for parts whose Condition holds, both in GeneralNote and in the nested
        /// comma-joined parts.
        /// </summary>
        private class NotePart
        {
            public Predicate<SyncResultContainer> Condition { get; set; }
            public Func<SyncResultContainer, string> Note { get; set; }
        }
        #endregion
        #endregion
    }
}
