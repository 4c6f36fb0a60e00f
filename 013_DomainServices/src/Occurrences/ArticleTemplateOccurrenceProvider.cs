/*
 * Answers the same kind of questions for template occurrences: a count, the article ids, and the
 * template occurrences with their room template loaded. Each method builds its own template mapper
 * builder from the executer. The shared filter matches on article only and has no project
 * condition.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Occurrences
{
    public class ArticleTemplateOccurrenceProvider : IArticleTemplateOccurrenceProvider
    {
        private readonly ISqlExecuter executer;
        
        public ArticleTemplateOccurrenceProvider(ISqlExecuter executer, IProject project)
        {
            this.executer = executer;
        }

        public int GetRoomTemplateOccurrencesCountFor(IEnumerable<Article> articles)
        {
            var builder = new TemplateOccurrenceMapperBuilderBase(new TemplateOccurrenceMapper(), executer);
            return builder.GetCount(TemplateOccurrencesOfArticlesFilter(articles));
        }

        public IEnumerable<int> GetArticleIdsWithOccurrencesInRoomTemplate(IEnumerable<Article> articles)
        {
            var builder = new TemplateOccurrenceMapperBuilderBase(new TemplateOccurrenceMapper(), executer);
            // Neither Distinct nor a room check is applied, so an article id appears once for each
            // of its template occurrences.
            return builder.GetItems(TemplateOccurrencesOfArticlesFilter(articles)).Select(o => o.ArticleId);
        }

        public IEnumerable<TemplateOccurrence> GetTemplateOccurrencesWithRoomFor(IEnumerable<Article> articles)
        {
            var builder = new TemplateOccurrenceMapperBuilderBase(new TemplateOccurrenceMapper(), executer);
            // RoomTemplate is loaded together with each template occurrence.
            return builder.Filter(TemplateOccurrencesOfArticlesFilter(articles)).Including(o => o.RoomTemplate).Get();
        }

        private DbFilter TemplateOccurrencesOfArticlesFilter(IEnumerable<Article> articles)
        {
            return DbFilter.For<TemplateOccurrence>(f => f.Where(o => o.Article).In(articles));
        }
    }
}
