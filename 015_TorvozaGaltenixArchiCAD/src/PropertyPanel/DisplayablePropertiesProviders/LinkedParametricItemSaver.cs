/*
 * Base for the linked article, occurrence and room savers. It holds the sync data manager, user
 * permission and database persister they share, and leaves Save abstract.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

/// <summary>
/// TItem must be a DbParametricItem, which the three shown savers satisfy with Article, Occurrence
/// and Room.
/// </summary>
public abstract class LinkedParametricItemSaver<TItem>
    where TItem : DbParametricItem
{
    public abstract bool Save(TItem galtenixItem, IExternalItem externalItem, IAttributeConfiguration configuration);

    protected LinkedParametricItemSaver(ISyncDataManager<TItem> syncDataManager, IUserPermission userPermission, IDbItemPersister<TItem> persister)
    {
        SyncDataManager = syncDataManager;
        UserPermission = userPermission;
        Persister = persister;
    }

    protected ISyncDataManager<TItem> SyncDataManager { get; }

    protected IUserPermission UserPermission { get; }

    protected IDbItemPersister<TItem> Persister { get; }
}
