/*
 * Top of the occurrence sync result tree: it holds one room component per room, and each room
 * holds one component per article. Calls must follow the order MoveToNextRoom, MoveToNextArticle,
 * then AddSingleItemResult. The room and article selections are stored state, and each step
 * forwards to the currently selected room. Revisiting a room reuses its existing component, so
 * results for the same room accumulate in one place. ResultNotes concatenates the notes of all
 * rooms.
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
    public class OccurrencesModelResultComponent<TExternalInstance, TExternalArticle, TExternalRoom> : AggregatedSyncResultComponentBase<TExternalInstance, RoomArticleOccurrence>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        private readonly AttributeConfiguration articleConfig;
        private readonly AttributeConfiguration roomConfig;
        /// <summary>
        /// Room component chosen by MoveToNextRoom; while it is null, MoveToNextArticle and
        /// AddSingleItemResult throw.
        /// </summary>
        private OccurrencesInRoomResultComponent<TExternalInstance, TExternalArticle, TExternalRoom> currentChildResultComponent;

        public OccurrencesModelResultComponent(AttributeConfiguration currentConfig, AttributeConfiguration articleConfig, AttributeConfiguration roomConfig, ISyncResultComponent parentResultReference = null)
            : base(currentConfig, parentResultReference)
        {
            this.articleConfig = articleConfig;
            this.roomConfig = roomConfig;
        }

        /// <summary>
        /// A multi row textbox displayed at the end of the job.
        /// Can for example be used to display a hyperlink after the job.
        /// </summary>
        public override string ResultNotes
        {
            get
            {
                StringBuilder notes = new StringBuilder(string.Empty);
                // Every room contributes a line even when its notes are empty, so rooms with
                // nothing to report show up as blank lines.
                foreach (var result in ChildResults)
                {
                    notes.AppendLine(result.ResultNotes);
                }
                return notes.ToString();
            }
        }

        public void MoveToNextRoom(ILinkedItem<TExternalRoom, AbstractRoom> roomReference)
        {
            // Rooms are matched with Equals on the stored reference. A new room receives the
            // article and room configurations so it can build its own article children and its
            // header.
            currentChildResultComponent = ChildResults.Cast<OccurrencesInRoomResultComponent<TExternalInstance, TExternalArticle, TExternalRoom>>()
                                    .SingleOrDefault(r => r.RoomReference.Equals(roomReference));
            if (currentChildResultComponent == null)
            {
                currentChildResultComponent = new OccurrencesInRoomResultComponent<TExternalInstance,TExternalArticle,TExternalRoom>(roomReference, Configuration, articleConfig,roomConfig, this);
                ChildResults.Add(currentChildResultComponent);
            }
        }

        /// <summary>
        /// Only forwards to the selected room, which keeps its own article selection. A room
        /// revisited without a new call here keeps sending results to the article it had selected
        /// before.
        /// </summary>
        public void MoveToNextArticle(LinkedItemBase<TExternalArticle, Article> articleReference)
        {
            if (currentChildResultComponent == null)
            {
                throw new ApplicationException("A room that contains the article should be specified first. Remember that this class is statefull. Use it accordingly.");
            }
            currentChildResultComponent.MoveToNextArticle(articleReference);
        }

        /// <summary>
        /// Adds a synchronization result for the external item and its corresponding Galtenix item.
        /// </summary>
        /// <param name="syncedItem">The synchronized items.</param>
        /// <param name="syncedItemResult">The synchronization result.</param>
        public override void AddSingleItemResult(LinkedItemBase<TExternalInstance, RoomArticleOccurrence> syncedItem, ISyncedItemResultContainer syncedItemResult)
        {
            if (currentChildResultComponent == null)
            {
                throw new ApplicationException("A room that contains the sync result should be specified before adding it. Remember that this class is statefull. Use it accordingly.");
            }
            currentChildResultComponent.AddSingleItemResult(syncedItem, syncedItemResult);
        }

    }
}
