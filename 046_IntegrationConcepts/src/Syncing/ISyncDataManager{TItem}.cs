/*
 * Contract for syncing one database item's data with an external item's, plus writing key data.
 */
using Integration.Concepts.Model;

namespace Integration.Concepts.Syncing
{
    public interface ISyncDataManager<in TItem> : ICanWriteKeyData<TItem>
    {
        bool SyncItemData(TItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newGaltenixItem = false, bool newExternalItem = false);
    }
}
