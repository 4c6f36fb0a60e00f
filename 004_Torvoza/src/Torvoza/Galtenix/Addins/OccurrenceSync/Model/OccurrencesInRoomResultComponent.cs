/*
 * Collects per-room synchronization results for article occurrences, keeping one child component
 * per article beneath a single room. Callers first select an article with MoveToNextArticle. That
 * call reuses the existing child for the article or creates and appends one. AddSingleItemResult
 * then forwards each result to the selected child. The selection persists across calls, so every
 * result lands under the article chosen most recently. ResultNotes renders a room header followed
 * by the non-blank notes of each article child.
 */
using System;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Frontend.Infrastructure.Commands;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class OccurrencesInRoomResultComponent<TExternalInstance, TExternalArticle, TExternalRoom> : AggregatedSyncResultComponentBase<TExternalInstance, RoomArticleOccurrence>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        private readonly ILinkedItem<TExternalRoom, AbstractRoom> roomReference;
        private readonly AttributeConfiguration articleConfig;
        private readonly AttributeConfiguration roomConfig;
        /// <summary>
        /// Article child that receives results. It is null until MoveToNextArticle runs, and it is
        /// kept across later calls, including when the owning model component switches away from
        /// this room and back.
        /// </summary>
        private OccurrencesArticleInRoomResultComponent<TExternalInstance, TExternalArticle> currentChildResultComponent;

        public OccurrencesInRoomResultComponent(ILinkedItem<TExternalRoom, AbstractRoom> roomReference, AttributeConfiguration instanceConfig, AttributeConfiguration articleConfig, AttributeConfiguration roomConfig, ISyncResultComponent parentResult)
            : base(instanceConfig, parentResult)
        {
            this.roomReference = roomReference;
            this.articleConfig = articleConfig;
            this.roomConfig = roomConfig;
        }

        /// <summary>
        /// Gets the room reference for which the instance synchronization was performed.
        /// </summary>
        public ILinkedItem<TExternalRoom, AbstractRoom> RoomReference
        {
            get { return roomReference; }
        }

        /// <summary>
        /// A multi row textbox displayed at the end of the job.
        /// Can for example be used to display a hyperlink after the job.
        /// </summary>
        public override string ResultNotes
        {
            get
            {
                StringBuilder notes = new StringBuilder();
                // When SyncedPartiallyItemsCount is zero nothing is written and an empty string is
                // returned; the count shown in the header comes from
                // SyncedPartiallyExternalItemsCount instead.
                if (SyncedPartiallyItemsCount > 0)
                {
                    var currentSyncedItemsCount = SyncedPartiallyExternalItemsCount;
                    string matchLabel = roomConfig.ExternalAttributeKeyDefinition.Label;
                    string matchValue = RoomReference.ExternalElement.GetElementValue(roomConfig.ExternalAttributeKeyDefinition);
                    // Placeholders are not in argument order: {2} is the external room label, {3}
                    // the Galtenix room number, and {4}/{5} the key attribute label and its value
                    // on the external room. A count of 1 gives an empty suffix ("1 object"); any
                    // other count, such as 3, gives "3 objects".
                    notes.AppendFormat("{0} object{1} in Room \"{2}\" ({4} = \"{5}\") <-> Room \"{3}\":", currentSyncedItemsCount, (currentSyncedItemsCount == 1) ? string.Empty : "s", RoomReference.ExternalElement.Label, RoomReference.GaltenixItem.Number, matchLabel, matchValue).AppendLine();

                    // Each article child's notes follow the header on their own lines; children
                    // whose notes are null, empty or whitespace are skipped.
                    foreach (var result in ChildResults)
                    {
                        string nextNotes = result.ResultNotes;
                        if (!string.IsNullOrWhiteSpace(nextNotes))
                        {
                            notes.AppendLine(result.ResultNotes);
                        }
                    }
                }
                return notes.ToString();
            }
        }

        public void MoveToNextArticle(LinkedItemBase<TExternalArticle, Article> articleReference)
        {
            // Cast throws if ChildResults holds anything other than article components, and
            // SingleOrDefault throws if two children match. Creating a child only when none
            // matches keeps at most one child per article reference, compared with ==.
            currentChildResultComponent = ChildResults.Cast<OccurrencesArticleInRoomResultComponent<TExternalInstance, TExternalArticle>>()
                                    .SingleOrDefault(r => r.ArticleReference == articleReference);
            if (currentChildResultComponent == null)
            {
                currentChildResultComponent = new OccurrencesArticleInRoomResultComponent<TExternalInstance, TExternalArticle>(articleReference, Configuration, articleConfig, this);
                ChildResults.Add(currentChildResultComponent);
            }
        }

        /// <summary>
        /// Adds a synchronization result for the external item and its corresponding Galtenix item.
        /// </summary>
        /// <param name="syncedItem">The synchronized items.</param>
        /// <param name="syncedItemResult">The synchronization result.</param>
        public override void AddSingleItemResult(LinkedItemBase<TExternalInstance, RoomArticleOccurrence> syncedItem, ISyncedItemResultContainer syncedItemResult)
        {
            // Results cannot be routed until an article has been selected, so calling this before
            // the first MoveToNextArticle fails.
            if (currentChildResultComponent == null)
            {
                throw new ApplicationException("An article that contains the sync result should be specified before adding it. Remember that this class is statefull. Use it accordingly.");
            }
            currentChildResultComponent.AddSingleItemResult(syncedItem, syncedItemResult);
        }


    }
}
