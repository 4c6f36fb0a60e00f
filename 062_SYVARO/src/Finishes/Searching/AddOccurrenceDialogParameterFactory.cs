/*
 * Builds the settings for a tree and list dialog that shows articles grouped under article levels,
 * and a preset article list for one category's level. Filters from the filter builder are joined
 * into one leaves filter. Article levels are loaded with a runtime count attribute, and that count
 * hides empty levels. Text search runs in memory on the loaded items or in the database as ILIKE
 * on name, number and BIM id. The database search is always joined with the leaves filter.
 */
using System;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using PGK.Extensions;
using Desktop.Common.Search;
using static Infrastructure.ORM.DbItemMapperManager;

namespace SYVARO.Finishes.Searching
{
	public class AddOccurrenceDialogParameterFactory : IAddOccurrenceDialogParameterFactory
	{
		private readonly IAddOccurrenceDialogFilterBuilder filterBuilder;
		private readonly IUser user;
		/// <summary>
		/// The executer and the project are only handed on to each new
		/// TreeListSelectionDialogParameters.
		/// </summary>
		private readonly Infrastructure.Data.ISqlExecuter executer;
		private readonly IProject project;

		public AddOccurrenceDialogParameterFactory(
			IAddOccurrenceDialogFilterBuilder filterBuilder,
			IUser user,
			Infrastructure.Data.ISqlExecuter executer,
			IProject project )
		{
			this.filterBuilder = filterBuilder;
			this.user = user;
			this.executer = executer;
			this.project = project;
		}

		public TreeListSelectionDialogParameters<ArticleLevel, Article> BuildSearchAndTreeViewParameters( EquipmentListCategory category )
		{
			var mapper = (ArticleLevelMapper) GetInstance<ArticleLevel>();

			// When the list type has no responsibilities, the responsibility filter is "TRUE".
			// Only the permission filter then restricts the leaves, and the level counts use the
			// permission-based count definition.
			if ( category.EquipmentListType.Responsibilities == null || !category.EquipmentListType.Responsibilities.Any() )
			{
				var responsibilityFilter = filterBuilder.BuildArticlesWithGivenResponsibilitiesFilter( category.EquipmentListType.Responsibilities );
				var userPermissionFilter = filterBuilder.ArticlesWithUserPermissionAtLeast( PermissionLevel.Add );

				return GetArticleParams( mapper.GetArticleCountWithPermissionAttributeDefinition( PermissionLevel.Add ), responsibilityFilter.And( userPermissionFilter ) );
			}

			// Keeps only the responsibilities in which the user holds Add permission. For example,
			// if the type lists A and B and the user may add only in A, the filter covers A alone.
			var articleResponsibilitiesWithPermission = category.EquipmentListType.Responsibilities.Where( p => user.HasResponsibilityPermission( p, (int) PermissionLevel.Add ) ).ToList();
			// With Add permission in none of them, the filter "false" matches no article.
			var responsibilityFilter2 = articleResponsibilitiesWithPermission.Any() ? filterBuilder.BuildArticlesWithGivenResponsibilitiesFilter( articleResponsibilitiesWithPermission ) : new DbFilter( "false" );

			// In this branch the leaves filter holds only the responsibility clause, and the count
			// definition gets the type's full responsibility list.
			return GetArticleParams( mapper.GetArticleCountByResponsibilitiesWithPermissionAttributeDefinition( category.EquipmentListType.Responsibilities, PermissionLevel.Add ), responsibilityFilter2 );
		}

		public Desktop.Common.Lists.NamedEntityParameters<Article> BuildPrepopulatedListParameters( EquipmentListCategory category )
		{
			// With no level id, or a level id that loads nothing, there is no list to prefill and
			// the method returns null.
			if ( !category.ArticleLevelId.HasValue )
			{
				return null;
			}

			var articleLevelNumberAndName = GetArticleNumberAndName( category.ArticleLevelId.Value );
			if ( articleLevelNumberAndName == null )
			{
				return null;
			}

			var responsibilityFilter = filterBuilder.BuildArticlesWithGivenResponsibilitiesFilter(category.EquipmentListType.Responsibilities);
			var articleLevelFilter = filterBuilder.BuildArticlesInLevelFilter( category.ArticleLevelId.Value );
			var userPermissionFilter = filterBuilder.ArticlesWithUserPermissionAtLeast( PermissionLevel.Add );
			// Articles must match the responsibilities, lie in the level or one of its child
			// levels, and pass the permission filter.
			var finalFilter = responsibilityFilter.And( articleLevelFilter ).And( userPermissionFilter );

			var mapper = (ArticleLevelMapper) GetInstance<ArticleLevel>();

			var articleParams = GetArticleParams( mapper.GetArticleCountByResponsibilitiesAttributeDefinition( category.EquipmentListType.Responsibilities ), finalFilter );
			// Only the children part of the built settings is kept, labelled with the level's
			// number and name.
			return new Desktop.Common.Lists.NamedEntityParameters<Article>( articleParams.Children, articleLevelNumberAndName );
		}

		private TreeListSelectionDialogParameters<ArticleLevel, Article> GetArticleParams( DbContextSelectAttributeDefinition countDef, DbFilter articleLeavesFilter )
		{
			var parameters = new TreeListSelectionDialogParameters<ArticleLevel, Article>( executer, project );

			// Every level is loaded with the count attribute. A level labelled "10- Walls (3)" has
			// Number 10, Name Walls and count 3. Roots and children are shown only when their
			// count is above zero, and the name search ignores case.
			parameters.Parents
				.UsingSource( () => Torvoza.Galtenix.ORM.DbItemMapperBuilder.Create<ArticleLevel>()
					.WithRuntimeAttribute( countDef )
					.GetAllItems() )
				.WithDescription( x => "{0} ({1})".FormatWith( x.Number + "- " + x.Name, x.GetValue( countDef ) ) )
				.SearchBy( ( x, searchTerm ) => x.Name.ToLower().Contains( searchTerm.ToLower() ) )
				.RootName( Language.GetLang( "LANG_REPORT_ARTICLE_LEVEL" ) )
				.RootLevelSelector( x => !x.ParentId.HasValue && (int) x.GetValue( countDef ) > 0 )
				.ChildrenSelector( ( parent, child ) => parent.Id == child.ParentId && (int) child.GetValue( countDef ) > 0 )
				.SortBy( x => x.Number )
				.BoldWhen( x => (int) x.GetValue( countDef ) > 0 );

			Func<string, DbFilter> searchItemsDbFilterFunc = searchTerm =>
			{
				// A null or empty term falls back to the leaves filter alone.
				if ( string.IsNullOrEmpty( searchTerm ) )
				{
					return articleLeavesFilter;
				}

				// The term is wrapped as "%term%": "tile" becomes "%tile%". The three ILIKE
				// matches are chained with Or, then And with the leaves filter. Any % or _ in the
				// term acts as a wildcard.
				return
					new DbFilter( new DbFilterAttribute( Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetDbProperty( x => x.Name ), "ILIKE", "%" + searchTerm + "%"  ) ).Or(
						new DbFilterAttribute( Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetDbProperty( x => x.Number ), "ILIKE", "%" + searchTerm + "%"  ) ).Or(
							new DbFilterAttribute( Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetDbProperty( x => x.BimId ), "ILIKE", "%" + searchTerm + "%"  ) ).And(
				articleLeavesFilter );
			};

			// Children are searched in memory by NumberAndName, ignoring case, and loaded from the
			// database through FilterBy using the search filter above.
			parameters.Children
				.WithDescription( x => x.NumberAndName )
				.SearchBy( ( x, searchTerm ) => x.NumberAndName.ToLower().Contains( searchTerm.ToLower() ) )
				.SortBy( x => x.Number )
				.DefaultColumns( cb =>
				{
					cb.SetDefaultColumn( x => x.Number );
					cb.SetDefaultColumn( x => x.Name );
					cb.SetDefaultColumn( x => x.BimId );
					cb.SetDefaultColumn( x => x.Responsibility, r => r.Code );
				} )
				.FilterBy( ( searchTerm, sortDescription, attributesToLoad ) => Torvoza.Galtenix.ORM.DbItemMapperBuilder.Create<Article>()
					.GetItems( attributesToLoad, searchItemsDbFilterFunc( searchTerm ), 0, 0, sortDescription.ToOrderByCollection() ) );

			// Leaves of one level are the articles whose Level equals that level and that also
			// pass the leaves filter.
			System.Func<ArticleLevel, DbFilter> filterFunc = ( x =>
			{
				DbFilter filter = DbFilter.For<Article>( f => f.Where( a => a.Level ).IsEqualTo( x ) ).And(
					articleLeavesFilter );

				return filter;
			} );

			// One builder instance is shared by every Leaves call, and each call applies its own
			// filter.
			Torvoza.Galtenix.ORM.DbItemMapperBuilder<Article> builder = Torvoza.Galtenix.ORM.DbItemMapperBuilder.Create<Article>();
			parameters.Leaves(
				( x => builder.Filter( filterFunc( x ) ).Including( a => a.Level ).Get().ToList() )
			).ChildrenCount( x => (int) x.GetValue( countDef ) ).NoSearch();

			return parameters;
		}

		/// <summary>
		/// If GetItem returns null, the ?. operator makes the result null, and
		/// BuildPrepopulatedListParameters then returns null.
		/// </summary>
		private string GetArticleNumberAndName( int articleLevelId )
		{
			var articleLevel = Torvoza.Galtenix.ORM.DbItemMapperBuilder.Create<ArticleLevel>().GetItem( articleLevelId );
			return articleLevel?.NumberAndName;
		}
	}
}
