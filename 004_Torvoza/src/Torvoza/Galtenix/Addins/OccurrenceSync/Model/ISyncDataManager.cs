/*
 * Syncs data between one article occurrence and a set of model items, returning a result
 * container.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface ISyncDataManager<in TExternalElement>
    {
        /// <summary>
        /// configurationElements is optional and defaults to null.
        /// </summary>
        SyncDataResultContainer SyncData(IArticleOccurrence dbItem, IEnumerable<TExternalElement> modelItems, IEnumerable<IAttributeConfigurationElement> configurationElements = null);
    }
}
