/*
 * Pairs one matched room with the article-level matching results for the instances inside that
 * room. The constructor stores the room link and the by-article container, and every property then
 * reads straight through to one of them. Room properties come from the link's Galtenix side and
 * external side. Article properties come from the by-article container. No state is kept beyond
 * the two references, so callers see whatever those objects return at the time of reading.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;
using Domain;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// Dependencies MatchedRoom and MatchedArticlesContent are
    /// declared in the constructor.
    /// 
    /// Container to save room connection.
    /// </summary>
    public class MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        private readonly LinkedItemBase<TExternalRoom, AbstractRoom> matchedRoom;
        private readonly MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> matchedInstancesInArticles;

        /// <summary>
        /// Neither argument is checked for null. A null room link is returned as-is by MatchedRoom
        /// and only fails when RoomInGaltenix or RoomInModel is read. A null container fails on any
        /// of the three article properties.
        /// </summary>
        public MatchedInstancesInRoomContainer(
            LinkedItemBase<TExternalRoom, AbstractRoom> matchedRoom,
            MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> matchedInstancesInArticles)
        {
            this.matchedRoom = matchedRoom;
            this.matchedInstancesInArticles = matchedInstancesInArticles;
        }

        public LinkedItemBase<TExternalRoom, AbstractRoom> MatchedRoom
        {
            get { return matchedRoom; }
        }

        /// <summary>
        /// Returns my Domain object of the linked room.
        /// </summary>
        public AbstractRoom RoomInGaltenix
        {
            get { return matchedRoom.GaltenixItem; }
        }

        /// <summary>
        /// Returns the element of the linked room.
        /// </summary>
        public TExternalRoom RoomInModel
        {
            get { return matchedRoom.ExternalElement; }
        }

        public IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> MatchedArticlesContent
        {
            get { return matchedInstancesInArticles.MatchedArticlesContent; }
        }

        /// <summary>
        /// Each group's key is a sequence of external articles rather than a single article, and
        /// its elements are the instances belonging to that key.
        /// </summary>
        public IEnumerable<IGrouping<IEnumerable<TExternalArticle>, TExternalInstance>> InstancesOfUnmatchedArticles
        {
            get { return matchedInstancesInArticles.InstancesOfUnmatchedArticles; }
        }
        
        public IEnumerable<OccurrencesGroupedByArticle> OccurrencesOfUnmatchedArticles
        {
            get { return matchedInstancesInArticles.OccurrencesOfUnmatchedArticles; }
        }
    }
}
