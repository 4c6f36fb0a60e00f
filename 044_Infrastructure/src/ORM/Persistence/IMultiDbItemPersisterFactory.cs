/*
 * Returns the multi-item persister for a DbParametricItem type that has a parameterless
 * constructor.
 */
namespace Infrastructure.ORM.Persistence
{
    public interface IMultiDbItemPersisterFactory
    {
        IMultiDbItemPersister<TItem> Get<TItem>() where TItem : DbParametricItem, new();
    }
}
