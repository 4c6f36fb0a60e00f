/*
 * Describes how the article_func_structure table maps onto ArticleLevel, and builds computed SQL
 * columns for a level. The constructor binds the stored columns, two database-function columns,
 * two foreign keys and a many-to-many link to sub-article categories. The public methods each
 * return a select attribute whose SQL snippet receives the outer table alias and produces a
 * correlated subquery. Most of these count articles or products on a level together with the
 * levels listed under it in article_func_structure_tree_helper. One counts only the direct child
 * levels.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Linq.Expressions;

using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property;

using Languages;

namespace Domain
{
	public class ArticleLevelMapper : DbItemMapper<ArticleLevel>
	{
		public ArticleLevelMapper()
			: base("article_func_structure")
		{
			// The database column level_id is published as "id" and is the key that every subquery
			// below correlates on through {alias}.level_id.
			SerialId("level_id").WithPublicId("id").BindTo(x => x.Id).WithLabelConstant("LANG_ID");

			Value("no").BindTo(x => x.Number).NotNullable().WithLabelConstant("LANG_NUMBER");
			Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
			Value("description").BindTo(x => x.Description).WithLabelConstant("LANG_DESCRIPTION");
			Value("parent").BindTo(x => x.ParentId).WithLabelConstant("LANG_PARENT_ID");
			// The CASE keeps the database function from being called when level_id is NULL; the
			// column is NULL instead.
			SelectAttribute("full_no", a => $"CASE WHEN {a}.level_id IS NULL THEN NULL ELSE full_article_level_no({a}.level_id) END")
				.BindTo(l => l.FullNumber).WithLabelConstant("LANG_FULL_NUMBER").AsReturning();
			SelectAttribute("article_level_depth", a => $"CASE WHEN {a}.level_id IS NULL THEN NULL ELSE article_level_depth({a}.level_id) END")
				.BindTo(l => l.Depth).AsReturning();

			// Both foreign keys are typed as strings.
			BelongsTo<ArticleViewFilterType>("view_type").BindTo(x => x.ViewFilterType).ForeignKeyType(new AttributeType(AttributeDataType.String));
			BelongsTo<Responsibility>("responsibility").BindTo(x => x.Responsibility).ForeignKeyType(new AttributeType(AttributeDataType.String));
			// A many-to-many link: rows in the join table pair article_level_id with
			// sub_category_id.
			HasMany(x => x.SubArticleCategories).Through("article_func_structure_article_sub_category_map")
				.ParentKey("article_level_id").ChildKey("sub_category_id");
		}

		/// <summary>
		/// Returns the sub-category ids linked to the level as one array column of longs. array_agg
		/// yields NULL rather than an empty array when the level has no links.
		/// </summary>
		public DbContextSelectAttributeDefinition GetSubCategoriesAttributeDefinition()
		{
			return new DbContextSelectAttributeDefinition(
				Language.Empty,
				RelationName,
				alias => $"(SELECT array_agg(sub_category_id) FROM article_func_structure_article_sub_category_map WHERE article_level_id={alias}.level_id)",
				"subscategories",
				new AttributeType(AttributeStorageType.List, AttributeDataType.Long)
				);
		}

		public DbSelectAttributeDefinition GetArticleWithSubArticlesCountAttributeDefinition()
		{
			// Counts only articles whose id appears as parent_id in article_sub_article, that is,
			// articles that have sub-articles.
			var filter = DbFilter.For<Article>(w => w.Where(a => a.Id).In("SELECT parent_id FROM article_sub_article"));
			return GetArticleCountAttributeDefinitionForFilter("no_articlewithsubs", filter);
		}

		public DbSelectAttributeDefinition GetArticleCountAttributeDefinition()
		{
			return GetArticleCountAttributeDefinitionForFilter("article_count", null);
		}

		/// <summary>
		/// Counts only articles whose UserPermission is at most the given level. The column name is
		/// the same as the unfiltered count, so a query uses one of the two.
		/// </summary>
		public DbSelectAttributeDefinition GetArticleCountWithPermissionAttributeDefinition(PermissionLevel permission)
		{
			var filter = DbFilter.For<Article>(w =>
			{
				return w.Where(a => a.UserPermission).IsEqualOrLessThan(permission);
			});
			return GetArticleCountAttributeDefinitionForFilter("article_count", filter);
		}

		public DbSelectAttributeDefinition GetArticleCountAttributeDefinitionForFilter(string stringId, DbFilter articleFilter)
		{
			// The first argument is the article's level column and the second is the level id.
			// Example: if the helper table holds (5,7) and (5,9), level 5 counts articles on
			// levels 5, 7 and 9.
			Func<string, string, string> subQuery = (articleLevelSelect, levelIdSelect) =>
			{
				return $"{articleLevelSelect} in (select afs.child_id from article_func_structure_tree_helper afs where afs.parent_id = {levelIdSelect}) OR {articleLevelSelect} = {levelIdSelect}";
			};
			return this.GetCountAttribute<ArticleLevel, Article>(stringId, subQuery, articleFilter);
		}

		/// <summary>
		/// Counts products whose article sits on this level or on any level listed under it in the
		/// tree helper.
		/// </summary>
		public DbContextSelectAttributeDefinition GetProductsCountAttributeDefinition()
		{
			return new DbContextSelectAttributeDefinition(
				Language.Empty,
				RelationName,
				alias => $"(select count(*) from product p2 where p2.article_id in (select a2.article_id from article a2 where a2.level_id in (select afs.child_id from article_func_structure_tree_helper afs where afs.parent_id = {alias}.level_id) OR a2.level_id = {alias}.level_id))",
				"no_products",
				new AttributeType(AttributeDataType.Long)
			);
		}

		public DbContextSelectAttributeDefinition GetProductsCountWithPermissionAttributeDefinition(PermissionLevel permission)
		{
			return new DbContextSelectAttributeDefinition(
				Language.Empty,
				RelationName,
				alias => string.Format("(select count(*) from product p2 where p2.article_id in (select a2.article_id from article a2 where a2.article_permission <= {0} AND (a2.level_id in (select afs.child_id from article_func_structure_tree_helper afs where afs.parent_id = {1}.level_id) OR a2.level_id = {2}.level_id)))",
				(int)permission, alias, alias),
				"no_products",
				new AttributeType(AttributeDataType.Long)
			);
		}

		public DbContextSelectAttributeDefinition GetArticleCountByResponsibilitiesAttributeDefinition(IEnumerable<string> responsibilities)
		{
			return new DbContextSelectAttributeDefinition(
				Language.Empty,
				RelationName,
				alias => string.Format("(SELECT count(*) FROM article a2 WHERE a2.responsibility IN ({1}) AND (a2.level_id in (select afs.child_id from article_func_structure_tree_helper afs where afs.parent_id = {0}.level_id) OR a2.level_id = {0}.level_id))", alias, string.Join(", ", responsibilities.Select(x => "'" + (x ?? string.Empty).Replace("'", "''") + "'"))),
				"article_count",
				new AttributeType(AttributeDataType.Long)
			);
		}

		public DbContextSelectAttributeDefinition GetArticleCountByResponsibilitiesWithPermissionAttributeDefinition(IEnumerable<string> responsibilities, PermissionLevel permission)
		{
			return new DbContextSelectAttributeDefinition(
				Language.Empty,
				RelationName,
				alias => string.Format("(SELECT count(*) FROM article a2 WHERE a2.article_permission <= {2} AND a2.responsibility IN ({1}) AND (a2.level_id in (select afs.child_id from article_func_structure_tree_helper afs where afs.parent_id = {0}.level_id) OR a2.level_id = {0}.level_id))", alias, string.Join(", ", responsibilities.Select(x => string.Format("'{0}'", (x ?? string.Empty).Replace("'", "''")))), (int)permission),
				"article_count",
				new AttributeType(AttributeDataType.Long)
			);
		}

		/// <summary>
		/// Counts only direct children, whose parent column equals this level, and not deeper
		/// descendants.
		/// </summary>
		public DbContextSelectAttributeDefinition GetChildArticleLevelCount()
		{
			return new DbContextSelectAttributeDefinition(
				Language.Empty,
				RelationName,
				alias => $"(SELECT count(*) FROM article_func_structure afs WHERE afs.parent = {alias}.level_id)",
				"children_level_count",
				new AttributeType(AttributeDataType.Long)
			);
		}
	}
}
