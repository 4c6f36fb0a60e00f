/*
 * Creates a sync helper for external instances, told which database attributes to load.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface ISyncOccurrencesHelperFactory<TExternalInstance> where TExternalInstance : class, IExternalItem 
    {
        SyncOccurrencesHelper<TExternalInstance> CreateSyncHelper(IEnumerable<DbAttributeDefinition> attributesToLoad);
    }
}
