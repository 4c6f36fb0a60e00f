/*
 * Groups external instances into containers paired with database items, using attribute cells and
 * explicit links.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IInstsGrouper<TExternalInstance, TDbItem> 
        where TExternalInstance : IExternalItem
    {
        /// <summary>
        /// wrapperFactory defaults to null and takeLabelIntoAccount defaults to false.
        /// </summary>
        IEnumerable<GroupOfInstancesContainer<TExternalInstance, TDbItem>> ExtractGroups(IEnumerable<TExternalInstance> externalItems, IEnumerable<IExternalAttributeDefinition> attributeCells,
            IDictionary<TExternalInstance, TDbItem> linkedExplicitly, IItemWrapperFactory<TExternalInstance> wrapperFactory = null, bool takeLabelIntoAccount = false);
    }
}
