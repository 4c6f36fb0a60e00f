using Infrastructure.Data;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.ORM.Persistence
{
	/// <summary>
	/// The name the plug-ins, the legacy dialogs and the add-in wrappers give Domain's on-the-spot
	/// persister (the item type's mapper; the given executer, or the container's when none is given).
	/// </summary>
	public class DbItemPersister<TDbItem> : Domain.DbItemPersister<TDbItem> where TDbItem : DbParametricItem, new()
	{
		public DbItemPersister(ISqlExecuter executer = null)
			: base(executer)
		{
		}
	}
}
