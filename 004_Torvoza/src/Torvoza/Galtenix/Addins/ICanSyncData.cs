/*
 * Syncs one planned item against a sequence of modeled items and returns a
 * SyncDataResultContainer; configurationElements defaults to null when omitted.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Addins
{
    public interface ICanSyncData<in TPlanned, in TModeled>
    {
        SyncDataResultContainer SyncData(TPlanned dbItem, IEnumerable<TModeled> modelItems, IEnumerable<IAttributeConfigurationElement> configurationElements = null);
    }
}
