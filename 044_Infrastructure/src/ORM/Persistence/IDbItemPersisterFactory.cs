/*
 * Returns the persister for a given DbParametricItem type.
 */
namespace Infrastructure.ORM.Persistence
{
    public interface IDbItemPersisterFactory
    {
        IDbItemPersister<TItem> Get<TItem>() where TItem : DbParametricItem;
    }
}
