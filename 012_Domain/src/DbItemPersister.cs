using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain
{
    /// <summary>
    /// The persister the plug-ins and dialogs make on the spot: the item type's mapper, and the
    /// given executer or, when none is given, the one the application container holds.
    /// </summary>
    public class DbItemPersister<TDbItem> : DbItemPersisterBase<TDbItem> where TDbItem : DbParametricItem, new()
    {
        public DbItemPersister(ISqlExecuter executer = null)
            : base(DbItemMapperManager.GetInstance<TDbItem>(), executer ?? Infrastructure.DI.Container.BypassIoC().Get<ISqlExecuter>())
        {
        }
    }
}
