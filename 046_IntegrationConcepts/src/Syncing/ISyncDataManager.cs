/*
 * Syncs one internal item with an external item; flags say whether to update the internal item and
 * which side is new, and both items are marked NotNull.
 */
using Integration.Concepts.Model;
using JetBrains.Annotations;

namespace Integration.Concepts.Syncing
{
    public interface ISyncDataManager : ICanWriteKeyData
    {
        bool SyncItemData([NotNull]IDbItem galtenixItem, [NotNull]IExternalItem externalItem, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem);
    }
}
