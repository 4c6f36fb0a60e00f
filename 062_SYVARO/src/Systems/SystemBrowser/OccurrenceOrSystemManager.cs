/*
 * Loads system browser nodes from the database and wraps them as OccurrenceOrSystem values with
 * their child counts filled in. Children alternate by kind: a system's children are occurrences
 * read through its OccurrencesFilter, and an occurrence's children are systems read through its
 * SystemsFilter. The public lookups by article, article level and classification entry each return
 * an empty list on null input. Otherwise each passes a filter to one of the two private loaders.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.Extensions;

namespace SYVARO.Systems.SystemBrowser
{
	public class OccurrenceOrSystemManager
	{
		private readonly IDbItemMapperBuilderFactory builderFactory;
		private readonly IOccurrenceOrSystemLabelManager labelManager;

		public OccurrenceOrSystemManager(IDbItemMapperBuilderFactory builderFactory, IOccurrenceOrSystemLabelManager labelManager)
		{
			this.builderFactory = builderFactory;
			this.labelManager = labelManager;
		}

		public OccurrenceOrSystem Create(Domain.System system)
		{
			return new OccurrenceOrSystem(system, labelManager);
		}

		public OccurrenceOrSystem Create(Domain.Occurrence occ)
		{
			return new OccurrenceOrSystem(occ, labelManager);
		}

		public IEnumerable<OccurrenceOrSystem> GetChildren(OccurrenceOrSystem parent)
		{
			if (parent == null)
			{
                return new List<OccurrenceOrSystem>();
			}
		    IEnumerable<OccurrenceOrSystem> result;
		    if (parent.IsSystem)
			{
				result = GetOccurrences(parent.System.OccurrencesFilter);
			}
			else
			{
				result = GetSystems(parent.Occurrence.SystemsFilter);
			}
			// ToList enumerates the result once here, so callers receive a list.
			return result.ToList();
		}

        public IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticle(IEnumerable<Article> articles)
		{
			if (articles == null || !articles.Any())
			{
                return new List<OccurrenceOrSystem>();
			}

			// Matches occurrences whose Article is any of the given article ids.
			var root = DbFilter.For<Occurrence>(f => f.Where(o => o.Article).In(articles.Select(a => a.Id)));
			return GetOccurrences(root);
		}

		public IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticleLevel(ArticleLevel articleLevel)
		{
			if (articleLevel == null)
			{
                return new List<OccurrenceOrSystem>();
			}

			// This lookup is capped at 100 occurrences, while other callers pass the default limit
			// of 0.
			return GetOccurrences(articleLevel.SystemComponentsFilter, 100);
		}

        public IEnumerable<OccurrenceOrSystem> GetOccurrencesForClassificationEntry(ClassificationEntry entry)
		{
			if (entry == null)
			{
                return new List<OccurrenceOrSystem>();
			}

			// Union drops duplicates using OccurrenceOrSystem equality, which compares only the
			// wrapped system and occurrence.
			return GetOccurrences(entry.OccurrenceFilter).Union(GetSystems(entry.SystemsWithoutSystemComponentFilter));
		}

		private IEnumerable<OccurrenceOrSystem> GetOccurrences(DbFilter filter, int limit = 0)
		{
			// Article and Room are loaded with each occurrence, and results are sorted by
			// classification number. ChildCount is taken from RootInSystemsCount.
			return builderFactory.Get<Occurrence>()
			                     .Filter(filter)
			                     .Including(o => o.Article)
			                     .Including(o => o.Room)
			                     .SortBy(o => o.ClassificationNumber)
			                     .Get(limit)
			                     .Select(o => new OccurrenceOrSystem(o, labelManager)
			                                  {ChildCount = o.RootInSystemsCount});
		}

		private IEnumerable<OccurrenceOrSystem> GetSystems(DbFilter filter)
		{
			// Adds a computed column that counts the system_occurrence_map rows for each system.
			// The query alias replaces {0}, so alias s gives m.system_id = s.id, and the value
			// read back becomes ChildCount.
			var occurrenceCountDef =
				new DbContextSelectAttributeDefinition(string.Empty,
				                                       DbItemMapperManager.GetInstance<Domain.System>().RelationName,
				                                       alias => "(SELECT count(*) from system_occurrence_map m WHERE m.system_id = {0}.id)".FormatWith(alias),
				                                       "runtime_no_components", new AttributeType(AttributeDataType.Int));

			return builderFactory.Get<Domain.System>()
			                     .Filter(filter)
			                     .WithAttributes(new[] {occurrenceCountDef})
			                     .SortBy(x => x.Number)
			                     .Get()
			                     .Select(s => new OccurrenceOrSystem(s, labelManager)
			                                  {
			                                  	ChildCount = (int) s.GetValue(occurrenceCountDef)
			                                  });
		}
	}
}
