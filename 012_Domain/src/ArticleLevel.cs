/*
 * A level in the article hierarchy with a parent id, a privately set full number and depth,
 * sub-article categories and a responsibility. It builds a filter for system-component occurrences
 * on this level or its descendants through the tree helper table. Its read-only state ignores the
 * level's own data.
 */
using System.Collections.Generic;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain
{
	public class ArticleLevel : DbParametricItem, IPermissionCheck
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Number { get; set; }
		public string Description { get; set; }
		public int? ParentId { get; set; }
		public string FullNumber { get; private set; }
		public int Depth { get; private set; }
		public IList<SubArticleCategory> SubArticleCategories { get; set; }

		/// <summary>
		/// A null or empty Number gives " - Name". Otherwise the number is trimmed, so " 2.1 " and
		/// "Walls" give "2.1 - Walls".
		/// </summary>
		public string NumberAndName => (string.IsNullOrEmpty(Number) ? string.Empty : Number.Trim()) + " - " + Name;
		public ArticleViewFilterType ViewFilterType { get; set; }
		public Responsibility Responsibility { get; set; }

		/// <summary>
		/// The system components (occurrences) whose item lies on this level or on one below it.
		/// </summary>
		public DbFilter SystemComponentsFilter => DbFilter.For<Occurrence>(f => f
				.Where(o => o.Article)
				.In("SELECT article_id FROM article WHERE level_id = :levelId OR level_id IN (SELECT child_id FROM article_func_structure_tree_helper WHERE parent_id = :levelId)",
					new Infrastructure.Data.ParamDictionary { { "levelId", Id } }))
			.And(OccurrenceFilters.GetIsSystemComponentFilter());

		/// <summary>
		/// Depends only on the user's equipment rights: without write permission every level is
		/// read-only.
		/// </summary>
		public bool IsReadOnly(IUserPermission permission)
		{
			return !permission.EquipmentRights.HasWritePermission();
		}
	}
}
