/*
 * Saves a linked occurrence: its data is synced with the external item, and the occurrence is
 * written to the database only if it is writable for the user and no configured attribute syncs to
 * the external application.
 */
using Domain;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using System.Linq;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public class LinkedOccurrenceSaver : LinkedParametricItemSaver<Occurrence>, ILinkedOccurrenceSaver
{
    public LinkedOccurrenceSaver(ISyncDataManager<Occurrence> syncDataManager, IUserPermission userPermission, IDbItemPersister<Occurrence> persister) : base(syncDataManager, userPermission, persister) { }

    public override bool Save(Occurrence galtenixItem, IExternalItem externalItem, IAttributeConfiguration configuration)
    {
        // The same read-only test drives the sync flag here and the early return below.
        bool sync = SyncDataManager.SyncItemData(galtenixItem, externalItem, galtenixItem.IsReadOnly(UserPermission) ==false);
        if (galtenixItem.IsReadOnly(UserPermission))
        {
            return sync;
        }
        // Any attribute synced to the external (remote) application means the database write is skipped.
        if (configuration.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToExternalApplication))
        {
            return sync;
        }
        // A failed sync short-circuits, so nothing is persisted.
        return sync && Persister.Save(galtenixItem);
    }
}
