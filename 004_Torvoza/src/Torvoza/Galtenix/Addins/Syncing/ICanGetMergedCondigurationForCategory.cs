/*
 * Returns the extended attribute configuration used to sync one categorized instance.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public interface ICanGetMergedCondigurationForCategory
    {
        IAttributeConfigurationExtended GetAttributeConfigurationForSyncing(IHaveCategory instance);
    }
}
