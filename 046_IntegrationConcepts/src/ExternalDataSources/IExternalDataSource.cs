/*
 * An external data source with a name, a connection state and a change event. It hands out the
 * object handler for a given pair of Galtenix item type and external item type.
 */
using Infrastructure.ORM;
using Infrastructure.Notification;
using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources
{
    public interface IExternalDataSource
    {
        WeakEvent<IExternalDataSource> ConnectionChanged { get; set; }

        bool IsConnected { get; }

        string Name { get; }

        IExternalObjectHandler<TItem, TExternalItem> GetObjectHandler<TItem, TExternalItem>() where TExternalItem : class, IExternalItem where TItem : DbParametricItem;
    }
}
