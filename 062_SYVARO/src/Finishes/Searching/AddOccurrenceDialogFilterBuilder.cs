/*
 * Builds database filters for the add-occurrence article search. One filter matches a level and
 * its child levels, one limits results to responsibility codes, and one compares the
 * user-permission column with a permission level. Callers join them with And.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Torvoza.Galtenix.ORM;
using static Infrastructure.ORM.DbItemMapperManager;

namespace SYVARO.Finishes.Searching
{
	public class AddOccurrenceDialogFilterBuilder : IAddOccurrenceDialogFilterBuilder
	{
		/// <summary>
		/// levelId is formatted straight into the SQL text. The filter matches articles whose level
		/// is the given one or any child_id that the helper table lists under it as parent.
		/// </summary>
		public DbFilter BuildArticlesInLevelFilter( int levelId )
		{
			return new DbFilter(
				string.Format(
					"article.level_id = {0} OR article.level_id IN (SELECT child_id FROM article_func_structure_tree_helper afsth WHERE afsth.parent_id={0})",
					levelId ) );
		}

		public DbFilter BuildArticlesWithGivenResponsibilitiesFilter( IEnumerable<string> responsibilities )
		{
			// A null or empty list gives "TRUE", so joining this filter with And leaves the other
			// filters unchanged.
			return responsibilities != null && responsibilities.Any()
				? DbFilter.For<Article>( f => f.Where( a => a.Responsibility ).In( responsibilities ) )
				: new DbFilter( "TRUE" );
		}

		public DbFilter ArticlesWithUserPermissionAtLeast( PermissionLevel permission )
		{
			return
				new DbFilter(
					new Infrastructure.ORM.Attribute.DbFilterAttribute( GetInstance<Article>().GetProperty( p => p.UserPermission ), "<=",
						permission ) );
		}
	}
}
