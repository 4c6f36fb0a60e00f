using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.Extensions;

namespace Domain.Services
{
	/// <summary>
	/// Counts and loads article occurrences either through the occurrence builder's filters or
	/// through hand-written SQL against the occurrence tables.
	/// </summary>
	public class ArticleOccurrenceService : IArticleOccurrenceService
	{
		public ArticleOccurrenceService(ISqlExecuter executer, IDbItemBuilder<Occurrence> occurrenceMapperBuilder)
		{
			this.executer = executer;
			this.occurrenceMapperBuilder = occurrenceMapperBuilder;
		}
		
		public int GetOccurrencesCountFor(IProject project, IEnumerable<Article> articles)
		{
			return occurrenceMapperBuilder.GetCount(OccurrencesOfArticlesFilter(project, articles));
		}

		public IEnumerable<int> GetArticleIdsWithOccurrencesInRoom(IProject project, IEnumerable<Article> articles)
		{
			// Only occurrences placed in a room are kept, and each article id is returned once.
			return occurrenceMapperBuilder.GetItems(OccurrencesOfArticlesFilter(project, articles)).Where(o => o.RoomId > 0).Select(o => o.Article.Id).Distinct();
		}

		public int GetOccurrencesRootInSystemCountFor(IProject project, IEnumerable<Article> articles)
		{
			// Only occurrences that are a root in at least one system are counted.
			var filter = DbFilter.For<Occurrence>(f => f
				.Where(o => o.Article).In(articles).And(o => o.ProjectId).IsEqualTo(project.Id)
				.And(o => o.RootInSystemsCount).IsGreaterThan(0));
			return occurrenceMapperBuilder.GetCount(filter);
		}

		public int GetOccurrencesRootInSystemCountFor(IProject project, IEnumerable<Room> rooms)
		{
			var filter = DbFilter.For<Occurrence>(f => f
				.Where(o => o.Room).In(rooms).And(o => o.ProjectId).IsEqualTo(project.Id)
				.And(o => o.RootInSystemsCount).IsGreaterThan(0));
			return occurrenceMapperBuilder.GetCount(filter);
		}

		public int GetOccurrencesMemberOfSystemCountFor(IEnumerable<Article> articles)
		{
			// The ids are joined straight into the IN list. An empty sequence gives "IN ()", which
			// PostgreSQL-style SQL rejects, so callers must pass at least one article. An
			// occurrence in two systems counts once. The project is not filtered here.
			var sql = $"SELECT COUNT(DISTINCT o.occurrence_id) AS count FROM occurrence o INNER JOIN system_occurrence_map som ON o.occurrence_id = som.occurrence_id WHERE o.article_id IN ({String.Join(",", articles.Select(a => a.Id))});";
			var result = executer.ExecuteScalar<int?>(sql);

			// COUNT yields a number whenever the query runs, so -1 only appears if the executer
			// returns null.
			return result ?? -1;
		}

		public int GetOccurrencesMemberOfSystemCountFor(IEnumerable<Room> rooms)
		{
			// Same rules as the article overload: non-empty input required, one count per
			// occurrence, no project filter.
			var sql = $"SELECT COUNT(DISTINCT o.occurrence_id) AS count FROM occurrence o INNER JOIN system_occurrence_map som ON o.occurrence_id = som.occurrence_id WHERE o.room_id IN ({String.Join(",", rooms.Select(r => r.Id))});";
			var result = executer.ExecuteScalar<int?>(sql);

			return result ?? -1;
		}

		public IEnumerable<Occurrence> GetOccurrencesWithRoomFor(IProject project, IEnumerable<Article> articles, IEnumerable<IAttributeDefinition> attributeDefinitions)
		{
			return occurrenceMapperBuilder.Filter(OccurrencesOfArticlesFilter(project, articles))
				.Including(o => o.Room, attributeDefinitions)
				.Get();
		}
		
		public IEnumerable<Occurrence> GetOccurrencesFor(IProject project, IEnumerable<Room> rooms, IEnumerable<IAttributeDefinition> articleAttributeDefinitions)
		{
			return occurrenceMapperBuilder.Filter(OccurrencesOfRoomsFilter(project, rooms))
				.Including(o => o.Room)
				.Including(o => o.Article, articleAttributeDefinitions)
				.Get();
		}

		public IEnumerable<Occurrence> GetOccurrencesWithArticleFor(IProject project, IEnumerable<Room> rooms, IEnumerable<IAttributeDefinition> articleAttributeDefinitions)
		{
			// Filters in memory after loading, so occurrences without an article are still fetched
			// and then dropped.
			return GetOccurrencesFor(project, rooms, articleAttributeDefinitions).Where(o => o.Article != null);
		}

		public bool SplitArticleOccurrences(int occurrenceId)
		{
			return executer.ExecuteNonQuery($"SELECT split_article_occurrences_by_occurrence_id({occurrenceId})");
		}

		/// <summary>
		/// Gets occurrence with given guid.
		/// </summary>
		/// <param name="guid">The guid uniquely identifying occurrence.</param>
		public Occurrence GetOccurrenceByGuid(string guid)
		{
			var occurrenceId = executer.ExecuteScalar<int?>("SELECT occurrence_id FROM occurrence_guid WHERE ifc_guid=:guid", new ParamDictionary { { "guid", guid } });
			return occurrenceId.HasValue ? occurrenceMapperBuilder.GetItem(occurrenceId) : null;
		}

		/// <summary>
		/// Gets list of guids for specified occurrences.
		/// </summary>
		/// <returns>The guids.</returns>
		/// <param name="occurrences">The list of occurrences.</param>
		public IEnumerable<string> GetGuidsForOccurrences(IEnumerable<Occurrence> occurrences)
		{
			// The early return prevents an empty IN list in the query below.
			if (occurrences.Empty())
			{
				return Enumerable.Empty<string>();
			}

			var occurrenceIds = occurrences.Select(occurrence => occurrence.Id);
			// No ORDER BY is given, so the guids do not follow the order of the input, and
			// occurrences without a guid row contribute nothing.
			var results = executer.Query($"SELECT occurrence_id, ifc_guid FROM occurrence_guid WHERE occurrence_id IN ({String.Join(",", occurrenceIds)})").Read<(int?, string)>();

			// ToList runs the query now rather than on each enumeration.
			return results.Select(r => r.Item2).ToList();
		}

		private DbFilter OccurrencesOfArticlesFilter(IProject project, IEnumerable<Article> articles)
		{
			return DbFilter.For<Occurrence>(f => f.Where(o => o.Article).In(articles).And(o => o.ProjectId).IsEqualTo(project.Id));
		}

		private DbFilter OccurrencesOfRoomsFilter(IProject project, IEnumerable<Room> rooms)
		{
			return DbFilter.For<Occurrence>(f => f.Where(o => o.Room).In(rooms).And(o => o.ProjectId).IsEqualTo(project.Id));
		}

		private readonly ISqlExecuter executer;

		private readonly IDbItemBuilder<Occurrence> occurrenceMapperBuilder;
	}
}
