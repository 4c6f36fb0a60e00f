/*
 * Turns the occurrence filter for system components in the given article levels into a filter on
 * systems. A system is kept when its base component is one of the matching occurrences.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Read;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Systems
{
	public static class SystemFilters
	{
		public static DbFilter GetSystemsInArticleLevelFilter(IEnumerable<ArticleLevel> levels)
		{
			var filter = OccurrenceFilters.SystemComponentsInArticleLevelFilter(levels);

			// The occurrence filter's SQL becomes a subquery, and its parameters are passed along
			// so that its placeholders are bound.
			return DbFilter.For<System>(f => f.Where<Occurrence>(o => o.SystemComponent)
											  .IsEqualToSubQuery($"ANY(ARRAY(SELECT occurrence_id FROM occurrence WHERE {filter.Query}))", filter.Parameters));
        }
    }
}
