/*
 * Saves a linked room like the article and occurrence savers, but writability comes from the
 * user's room rights rather than the item's own read-only check.
 */
using Domain;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using System.Linq;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public class LinkedRoomSaver : LinkedParametricItemSaver<Room>, ILinkedRoomSaver
{
    public LinkedRoomSaver(ISyncDataManager<Room> syncDataManager, IUserPermission userPermission, IDbItemPersister<Room> persister) : base(syncDataManager, userPermission, persister) { }

    public override bool Save(Room galtenixItem, IExternalItem externalItem, IAttributeConfiguration configuration)
    {
        // Write permission is asked twice; for a user without it, sync still runs and its result
        // is returned without any database write.
        bool sync = SyncDataManager.SyncItemData(galtenixItem, externalItem, UserPermission.RoomRights.HasWritePermission());
        if (UserPermission.RoomRights.HasWritePermission() == false)
        {
            return sync;
        }
        // If any attribute syncs to the external (remote) application, the database write is skipped and only
        // the sync result counts.
        if (configuration.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToExternalApplication))
        {
            return sync;
        }
        // Persisting is tried only after a successful sync.
        return sync && Persister.Save(galtenixItem);
    }
}
