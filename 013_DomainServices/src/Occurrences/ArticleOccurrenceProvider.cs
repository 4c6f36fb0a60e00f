/*
 * Answers questions about the occurrences of given articles in the current project: plain counts,
 * counts of those rooted in or belonging to systems, ids of articles placed in a room, and a
 * database-side split. Most queries share one filter on article and project id and one mapper
 * builder created in the constructor. The member-of-system count skips the mapper and runs raw SQL
 * through the executer instead.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Occurrences
{
    public class ArticleOccurrenceProvider : IArticleOccurrenceProvider
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly OccurrenceMapperBuilder occurrenceMapperBuilder;

        public ArticleOccurrenceProvider(ISqlExecuter executer, IProject project)
        {
            this.executer = executer;
            this.project = project;
            occurrenceMapperBuilder = new OccurrenceMapperBuilder(new OccurrenceMapper(), this.executer, this.project);
        }

        public int GetOccurrencesCountFor(IEnumerable<Article> articles)
        {
            return occurrenceMapperBuilder.GetCount(OccurrencesOfArticlesFilter(articles));
        }

        public IEnumerable<int> GetArticleIdsWithOccurrencesInRoom(IEnumerable<Article> articles)
        {
            // Only occurrences placed in a room are kept, and each article id is returned once.
            return GetOccurrencesWithRoomFor(articles).Where(o => o.Room != null).Select(o => o.Article.Id).Distinct();
        }

        public int GetOccurrencesRootInSystemCountFor(IEnumerable<Article> articles)
        {
            // Same article and project condition as the shared filter, plus at least one system
            // rooted in the occurrence, so RootInSystemsCount of 0 is excluded.
            var filter = DbFilter.For<Occurrence>(
                f => f
                    .Where(o => o.Article).In(articles).And(o => o.ProjectId).IsEqualTo(project.Id)
                    .And(o => o.RootInSystemsCount).IsGreaterThan(0)
                );
            return occurrenceMapperBuilder.GetCount(filter);
        }

        public int GetOccurrencesMemberOfSystemCountFor(IEnumerable<Article> articles)
        {
            // Counts each occurrence of the current project once, however many systems it belongs
            // to. The ids are written into the SQL text; the project id is a parameter.
            var query = string.Format(
                @"SELECT COUNT(DISTINCT o.occurrence_id) AS count FROM occurrence o INNER JOIN system_occurrence_map som ON o.occurrence_id = som.occurrence_id WHERE o.article_id IN ({0}) AND o.project_id = :projectId;",
                string.Join(",", articles.Select(a => a.Id))
                );
            var result = executer.ExecuteQuery(query, new ParamDictionary { { "projectId", project.Id } });
            // -1 stands for a failed query or no row, which keeps it apart from a real count of 0.
            if (!result.Success || result.EOF) return -1;
            return result.FieldGetIntByName("count");
        }

        public IEnumerable<Occurrence> GetOccurrencesWithRoomFor(IEnumerable<Article> articles)
        {
            // A new builder is made here rather than using the shared field, and Room is loaded
            // with each occurrence so callers can check placement.
            var builder = new OccurrenceMapperBuilder(new OccurrenceMapper(), executer, project);
            var items = builder.Filter(OccurrencesOfArticlesFilter(articles)).Including(o => o.Room).Get();
            return items;
        }

        public void SplitArticleOccurrences(int occurrenceId)
        {
            // The id is written into the SQL text, and whatever the executer returns is discarded.
            executer.ExecuteNoneQuery(string.Format("SELECT split_article_occurrences_by_occurrence_id({0})", occurrenceId), null);
        }

        /// <summary>
        /// Limits occurrences to the given articles and to the current project's id.
        /// </summary>
        private DbFilter OccurrencesOfArticlesFilter(IEnumerable<Article> articles)
        {
            return DbFilter.For<Occurrence>(
                f => f
                    .Where(o => o.Article).In(articles).And(o => o.ProjectId).IsEqualTo(project.Id)
                );
        }
    }
}
