/*
 * Supplies the system components dialog with grouped data. It fetches the linked instance
 * occurrences within the provider's scope, groups them with the grouper, and maps each grouping to
 * a UI Group. Both explicit Get implementations delegate to GetGroupedInstanceLinks, so every
 * entry point recomputes the groups from a fresh fetch.
 */
using System.Collections.Generic;
using System.Linq;
using Galtenix.Components.UI.Views.Mapping;
using Integration.Components;
using Integration.Components.Grouping;
using Integration.Components.Matching;
using Group = Galtenix.Components.UI.Views.Mapping.Group;

namespace Galtenix.Components.UI.Views
{
    public class SystemComponentsDialogDataProvider : ISystemComponentsDialogDataProvider, ISystemComponentsDialogDataProvider<Group>, IProvideWithMany<Group>, IProvideWith<IEnumerable<Group>>
    {
        private readonly IGrouper grouper;
        private readonly GroupToUIMapper toUIGroupMapper;
        private readonly ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence> componentsProvider;

        public SystemComponentsDialogDataProvider
            (ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence> componentsProvider,
            IGrouper grouper,
            GroupToUIMapper toUiGroupMapper)
        {
            this.grouper = grouper;
            toUIGroupMapper = toUiGroupMapper;
            this.componentsProvider = componentsProvider;
        }

        /// <summary>
        /// Components in scope are grouped at every level of the grouper chain (system, article,
        /// room, occurrence), then mapped to UI groups.
        /// </summary>
        public IEnumerable<Group> GetGroupedInstanceLinks()
        {
            var componentOccurrences = componentsProvider.GetWithinScope();

            // All four GroupBy flags are combined into one value with bitwise OR and passed in a
            // single call.
            var groupings = grouper.Group(componentOccurrences, GroupBy.System | GroupBy.Article | GroupBy.Room | GroupBy.Occurrence);

            // ToList runs the mapping once, here, so callers that enumerate the result more than
            // once do not map the groups again.
            var groups = groupings
                .Select(toUIGroupMapper.MapFrom)
                .ToList();

            return groups;
        }

        /// <summary>
        /// Explicit interface implementations, so these Get methods are reachable only through the
        /// interface types, and both return the same freshly built groups.
        /// </summary>
        IEnumerable<Group> IProvideWith<IEnumerable<Group>>.Get()
        {
            return GetGroupedInstanceLinks();
        }

        IEnumerable<Group> IProvideWithMany<Group>.Get()
        {
            return GetGroupedInstanceLinks();
        }
    }
}
