/*
 * Generic factory that creates a DbItemBuilder for an item type, using that type's instance from
 * DbItemMapperManager and a new SqlExecuter set to ErrorHandling.UI.
 */
using Infrastructure.ORM;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ORM
{
	public static class DbItemMapperBuilder
	{
		public static DbItemMapperBuilder<TItem> Create<TItem>() where TItem : DbParametricItem, new()
		{
			return new DbItemMapperBuilder<TItem>();
		}
	}

	public class DbItemMapperBuilder<TItem> : Infrastructure.ORM.DbItemBuilder<TItem>
		where TItem : DbParametricItem, new()
	{
		public DbItemMapperBuilder()
			: base(DbItemMapperManager.GetInstance<TItem>(), new SqlExecuter(ErrorHandling.UI))
		{
		}
	}
}
