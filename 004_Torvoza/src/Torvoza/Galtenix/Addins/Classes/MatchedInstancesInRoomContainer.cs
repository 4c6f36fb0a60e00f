/*
 * Groups the result of matching external model items with database items for a single room. A
 * room-level container pairs one linked room with a by-article container and passes each of its
 * collections straight through. The by-article container holds three collections: article groups
 * that were matched, external instances whose article found no match, and database occurrences
 * whose article found no match. The two unmatched collections can be assigned after construction
 * and read as empty until then. The two grouping classes enumerate as their instances or
 * occurrences, and each carries the article or articles the group belongs to.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes {
	/// <summary>
	/// Read-only pairing: every property either returns the room link or forwards to the by-article
	/// container, so no list is copied or rebuilt here.
	/// </summary>
	public class MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>
		where TExternalInstance : class, IExternalItem
		where TExternalArticle : class, IExternalItem
		where TExternalRoom : class, IExternalItem
	{
		private readonly LinkedItemBase<TExternalRoom, AbstractRoom> matchedRoom;
		private readonly MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> matchedInstancesInArticles;


		public MatchedInstancesInRoomContainer(
			LinkedItemBase<TExternalRoom, AbstractRoom> matchedRoom,
			MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> matchedInstancesInArticles
		)
		{
			this.matchedRoom = matchedRoom;
			this.matchedInstancesInArticles = matchedInstancesInArticles;
		}


		public LinkedItemBase<TExternalRoom, AbstractRoom> MatchedRoom
		{
			get { return matchedRoom; }
		}

		public AbstractRoom RoomInGaltenix
		{
			get { return matchedRoom.GaltenixItem; }
		}

		public TExternalRoom RoomInModel
		{
			get { return matchedRoom.ExternalElement; }
		}

		public IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> MatchedArticlesContent
		{
			get { return matchedInstancesInArticles.MatchedArticlesContent; }
		}

		public IEnumerable<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>> InstancesOfUnmatchedArticles
		{
			get { return matchedInstancesInArticles.InstancesOfUnmatchedArticles; }
		}

		public IEnumerable<OccurrencesGroupedByArticle> OccurrencesOfUnmatchedArticles {
			get { return matchedInstancesInArticles.OccurrencesOfUnmatchedArticles; }
		}
	}


	/// <summary>
	/// Only the matched content is fixed by the constructor; the two unmatched collections are
	/// filled in later through their setters.
	/// </summary>
	public class MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle>
		where TExternalInstance : class, IExternalItem
		where TExternalArticle : class, IExternalItem
	{
		private readonly IList<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> matchedArticlesContent;
		private IList<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>> instancesOfUnmatchedArticles;
		private IList<OccurrencesGroupedByArticle> occurrencesOfUnmatchedArticles;


		public MatchedInstancesByArticleContainer(IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> matchedArticlesContent)
		{
			// When the caller already passes a list, that same list is kept, so later changes to
			// it stay visible here; any other sequence is copied once, so repeated reads do not
			// run a deferred query again.
			this.matchedArticlesContent = (matchedArticlesContent as IList<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>>) ?? matchedArticlesContent.ToList();
		}

		public IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> MatchedArticlesContent {
			get { return matchedArticlesContent; }
		}

		public IEnumerable<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>> InstancesOfUnmatchedArticles {
			// Until a value is assigned, the first read stores and returns a new empty list, so
			// callers can enumerate without a null check.
			get { return instancesOfUnmatchedArticles ?? (instancesOfUnmatchedArticles = new List<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>>()); }
			// A null value reaches ToList and throws, so assign an empty sequence to clear the
			// collection.
			set { instancesOfUnmatchedArticles = (value as IList<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>>) ?? value.ToList(); }
		}

		public IEnumerable<OccurrencesGroupedByArticle> OccurrencesOfUnmatchedArticles {
			get { return occurrencesOfUnmatchedArticles ?? (occurrencesOfUnmatchedArticles = new List<OccurrencesGroupedByArticle>()); }
			set { occurrencesOfUnmatchedArticles = (value as IList<OccurrencesGroupedByArticle>) ?? value.ToList(); }
		}
	}


	/// <summary>
	/// A group can hold several external articles sharing one list of instances; enumerating the
	/// group yields only the instances, and the articles are read through ArticlesInModel.
	/// </summary>
	public class InstancesGroupedByArticle<TExternalInstance, TExternalArticle> : IEnumerable<TExternalInstance>
	{
		private readonly IList<TExternalArticle> articlesInModel;
		private readonly IList<TExternalInstance> instancesInModel;

		public InstancesGroupedByArticle(IEnumerable<TExternalArticle> articlesInModel, IEnumerable<TExternalInstance> instancesInModel)
		{
			this.articlesInModel = (articlesInModel as IList<TExternalArticle>) ?? articlesInModel.ToList();
			this.instancesInModel = (instancesInModel as IList<TExternalInstance>) ?? instancesInModel.ToList();
		}

		public IEnumerable<TExternalArticle> ArticlesInModel {
			get { return articlesInModel; }
		}

		private IEnumerable<TExternalInstance> Instances {
			get { return instancesInModel; }
		}

		public IEnumerator<TExternalInstance> GetEnumerator() {
			return Instances.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}

	/// <summary>
	/// Enumerating yields the database occurrences of the one article stored in ArticleInGaltenix.
	/// </summary>
	public class OccurrencesGroupedByArticle : IEnumerable<RoomArticleOccurrence>
	{
		private readonly IList<RoomArticleOccurrence> occurrencesInGaltenix;
		public Article ArticleInGaltenix { get; private set; }

		public OccurrencesGroupedByArticle(Article articleInGaltenix, IEnumerable<RoomArticleOccurrence> occurrencesInGaltenix) {
			ArticleInGaltenix = articleInGaltenix;
			this.occurrencesInGaltenix = (occurrencesInGaltenix as IList<RoomArticleOccurrence>) ?? occurrencesInGaltenix.ToList();
		}

		private IEnumerable<RoomArticleOccurrence> Occurrences {
			get { return occurrencesInGaltenix; }
		}

		public IEnumerator<RoomArticleOccurrence> GetEnumerator() {
			return Occurrences.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
