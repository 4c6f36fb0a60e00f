/*
 * Declares the add-on occurrence syncing contract. It syncs one matched group of model instances
 * against planned occurrences, writing into a ResultContainerArticleContent, and picks an
 * attribute configuration for each categorized instance.
 */
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync
{
    /// <summary>
    /// Parameterless delegate that supplies the standard occurrence attribute definitions.
    /// </summary>
    public delegate IEnumerable<AttributeDefinition> GetAllStandardOccurrenceAttributes();

    public interface IAddonOccurrenceSyncer<TExternalInstance> where TExternalInstance : class, IExternalItem, IHaveCategory
    {
        void SyncOccurrences(IMatchedGroupOfInstances<TExternalInstance, AddIns.IAmPlannedOccurrence> matchedOccurrence, ResultContainerArticleContent syncArticleResult);
        IAttributeConfiguration GetAttributeConfigurationForSyncing(TExternalInstance instance);
    }
}
