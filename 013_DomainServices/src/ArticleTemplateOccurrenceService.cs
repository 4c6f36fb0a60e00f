/*
 * Answers queries about the template occurrences of a set of articles through one injected item
 * builder: a count, the article ids, and the occurrences loaded with their room template. All
 * three share the article filter from TemplateOccurrencesOfArticlesFilter, which has no project
 * condition.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;

namespace Domain.Services
{
	public class ArticleTemplateOccurrenceService : IArticleTemplateOccurrenceService
	{
		public ArticleTemplateOccurrenceService(IDbItemBuilder<TemplateOccurrence> builder)
		{
			this.builder = builder;
		}

		public int GetRoomTemplateOccurrencesCountFor(IEnumerable<Article> articles)
		{
			return builder.GetCount(TemplateOccurrencesOfArticlesFilter(articles));
		}

		public IEnumerable<int> GetArticleIdsWithOccurrencesInRoomTemplate(IEnumerable<Article> articles)
		{
			// Yields one id per matching template occurrence with no Distinct, so an article used
			// twice appears twice.
			return builder.GetItems(TemplateOccurrencesOfArticlesFilter(articles)).Select(o => o.ArticleId);
		}

		public IEnumerable<TemplateOccurrence> GetTemplateOccurrencesWithRoomFor(IEnumerable<Article> articles)
		{
			return builder.Filter(TemplateOccurrencesOfArticlesFilter(articles))
				.Including(o => o.RoomTemplate)
				.Get();
		}

		private DbFilter TemplateOccurrencesOfArticlesFilter(IEnumerable<Article> articles)
		{
			return DbFilter.For<TemplateOccurrence>(f => f.Where(o => o.Article).In(articles));
		}

		private readonly IDbItemBuilder<TemplateOccurrence> builder;
	}
}
