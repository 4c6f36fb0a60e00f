/*
 * Produces the result note for one FF&E article's occurrences in a room, once some occurrences
 * synced only partially. It writes a header naming the count of affected external items, the
 * external article labels and key values, and the planned gross quantities of matched Galtenix
 * items. Then it passes every partially synced occurrence, with its recorded results, to a shared
 * chain of note builders that adds the discrepant-value and ambiguous-match details.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class OccurrencesArticleInRoomResultComponent<TExternalInstance, TExternalArticle> : SyncResultComponentBase<TExternalInstance, RoomArticleOccurrence>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
    {
        /// <summary>
        /// The discrepant-value builder heads the chain and the ambiguous-match builder is appended
        /// to it; both use indent step 2 and level 2, and the static chain is shared by all
        /// instances of the same closed generic type.
        /// </summary>
        private static readonly ResultNoteBuilderBase<TExternalInstance> ResultNotesBuilder =
            new DiscrepantValueNoteBuilder<TExternalInstance>(2, 2).SetNext(
                new AmbiguousMatchNoteBuilder<TExternalInstance>(2, 2));

        private const byte IndentLevel = 1;
        private readonly LinkedItemBase<TExternalArticle, Article> articleReference;
        private readonly AttributeConfiguration articleConfig;

        public OccurrencesArticleInRoomResultComponent(
            LinkedItemBase<TExternalArticle, Article> articleReference,
            AttributeConfiguration instanceConfig, AttributeConfiguration articleConfig, ISyncResultComponent parentResult)
            : base(instanceConfig, parentResult, IndentLevel)
        {
            this.articleReference = articleReference;
            this.articleConfig = articleConfig;
        }

        public LinkedItemBase<TExternalArticle, Article> ArticleReference
        {
            get { return articleReference; }
        }

        public override string ResultNotes
        {
            get
            {
                StringBuilder description = new StringBuilder(string.Empty);
                IList<LinkedItemBase<TExternalInstance, RoomArticleOccurrence>>
                    failedOccurrences = SyncedPartially.ToList();
                // With no partially synced occurrences the note stays empty.
                if (failedOccurrences.Count > 0)
                {
                    // This counts partially synced external items, not failed occurrences, and
                    // drives the object/objects plural.
                    int articleCount = SyncedPartiallyExternalItemsCount;
                    // A single external article takes precedence over a list; with neither, the
                    // list is empty and the texts below fall back to "Unknown".
                    IList<TExternalArticle> externalArticles = ArticleReference.ExternalElement != null
                        ? new List<TExternalArticle> {ArticleReference.ExternalElement}
                        : ArticleReference.ExternalElements;
                    if (externalArticles == null)
                    {
                        externalArticles = new List<TExternalArticle>();
                    }
                    string externalKey = articleConfig.ExternalAttributeKeyDefinition.Label;
                    // DefaultIfEmpty guarantees at least one element, so the seedless Aggregate
                    // never runs on an empty sequence; values are quoted and joined with ", ".
                    string externalArticlesKeyValuesString = externalArticles.Select(t => t.GetElementValue(articleConfig.ExternalAttributeKeyDefinition))
                            .Distinct().DefaultIfEmpty("Unknown")
                            .Select((v) => "\"" + v + "\"")
                            .Aggregate((accumulator, iterator) => accumulator + ", " + iterator);
                    List<string> externalArticleLabels =
                        externalArticles.Select((t) => t.Label).Distinct().DefaultIfEmpty("Unknown").ToList();
                    string externalArticlesLabelsString = externalArticleLabels
                        .Select(n => "\"" + n + "\"")
                        .Aggregate((accumulator, iterator) => accumulator + ", " + iterator);
                    // Records without a Galtenix item are left out, so they add nothing to the
                    // planned total.
                    IList<int> matchedOccurrencesQuantity = SyncedItemRecords.Keys
                        .Where((matchedItem) => !ReferenceEquals(null, matchedItem.GaltenixItem))
                        .Select((matchedItem) => matchedItem.GaltenixItem.GrossQuantity)
                        .ToList();
                    // Equal quantities are grouped and listed from largest down, e.g. quantities
                    // 2, 2 and 1 give ": 2(x2) + 1(x1)" with a planned total of 5.
                    string notePartInstancesDetailsHeader = !matchedOccurrencesQuantity.Any()
                        ? string.Empty
                        : ": " +
                          matchedOccurrencesQuantity.GroupBy((q) => q)
                              .OrderByDescending(g => g.Key).Select((g) => string.Format("{0}(x{1})", g.Key, g.Count()))
                              .Aggregate((core, next) => core + " + " + next);
                    // Placeholder {2} pluralises "type" only when more than one distinct external
                    // article label exists.
                    string instanceNoteFormat = "{7}{0} object{1} ({8} planned{9}) of type{2} {3} ({5} = {6}) <-> FF&E item \"{4}\":";
                    object[] noteArgs =
                    {
                        articleCount,
                        articleCount > 1 ? "s" : string.Empty,
                        externalArticleLabels.Count > 1 ? "s" : string.Empty,
                        externalArticlesLabelsString,
                        ArticleReference.GaltenixItem.Number,
                        externalKey,
                        externalArticlesKeyValuesString,
                        new string(' ', 2 * NotesIndentLevel),
                        matchedOccurrencesQuantity.Sum(),
                        notePartInstancesDetailsHeader
                    };
                    string note = string.Format(instanceNoteFormat, noteArgs);
                    description.AppendLine(note);
                    // Each partially synced occurrence must have an entry in SyncedItemRecords, or
                    // the indexer throws while the dictionary is built.
                    description.AppendLine(ResultNotesBuilder.CreateNote(
                        failedOccurrences.ToDictionary(
                            failedOccurrence => (ILinkedToExternalItem<TExternalInstance>)failedOccurrence,
                            failedOccurrence => SyncedItemRecords[failedOccurrence]),
                        Configuration));
                }
                return description.ToString();
            }
        }
    }
}
