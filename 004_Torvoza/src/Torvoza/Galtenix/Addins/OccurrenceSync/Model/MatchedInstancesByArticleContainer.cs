/*
 * Holds the result of matching instances to articles. It keeps a fixed list of matched article
 * containers plus two settable collections: instances grouped by a sequence of articles that found
 * no match, and occurrences of unmatched articles.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public class MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle>
		where TExternalInstance : class, IExternalItem
		where TExternalArticle : class, IExternalItem
	{
		private readonly IList<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>>
			matchedArticlesContent;

		private IList<IGrouping<IEnumerable<TExternalArticle>, TExternalInstance>> instancesOfUnmatchedArticles;

		private IList<OccurrencesGroupedByArticle> occurrencesOfUnmatchedArticles;

		public MatchedInstancesByArticleContainer(
			IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> matchedArticlesContent)
		{
			// A list passed in is kept as given; any other sequence is enumerated once here.
			this.matchedArticlesContent =
				matchedArticlesContent as IList<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>>
				?? matchedArticlesContent.ToList();
		}

		public IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>>
			MatchedArticlesContent
		{
			get { return matchedArticlesContent; }
		}

		public IEnumerable<IGrouping<IEnumerable<TExternalArticle>, TExternalInstance>>
			InstancesOfUnmatchedArticles
		{
			// An empty list is created on first read, so callers get an empty sequence, not null,
			// when nothing was set.
			get { return instancesOfUnmatchedArticles ?? (instancesOfUnmatchedArticles = new List<IGrouping<IEnumerable<TExternalArticle>, TExternalInstance>>()); }
			set
			{
				// A list passed in is kept by reference, so later changes to it show through; any
				// other sequence is copied once.
				instancesOfUnmatchedArticles = value as
				                               IList<IGrouping<IEnumerable<TExternalArticle>, TExternalInstance>> ??
				                               value.ToList();
			}
		}

		public IEnumerable<OccurrencesGroupedByArticle> OccurrencesOfUnmatchedArticles
		{
			get { return occurrencesOfUnmatchedArticles ?? (occurrencesOfUnmatchedArticles = new List<OccurrencesGroupedByArticle>()); }
			set { occurrencesOfUnmatchedArticles = value as IList<OccurrencesGroupedByArticle> ?? value.ToList(); }
		}
	}
}
