/*
 * Groups external instances into containers, using the given attribute definitions and a read-only
 * dictionary of explicit links from instances to database items; the optional takeLabelIntoAccount
 * flag defaults to false.
 */
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IInstanceGrouper<TExternalInstance, TDbItem> where TExternalInstance : IExternalItem
    {
        IEnumerable<GroupOfInstancesContainer<TExternalInstance, TDbItem>> ExtractGroups(IEnumerable<TExternalInstance> externalItems, IEnumerable<IExternalAttributeDefinition> attributeCells, IReadOnlyDictionary<TExternalInstance, TDbItem> linkedExplicitly, bool takeLabelIntoAccount = false);
    }
}
