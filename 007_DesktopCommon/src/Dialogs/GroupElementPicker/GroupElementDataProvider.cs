/*
 * Reads group elements from the window cache in two shapes: a flat list of the elements named by
 * the view filter, and a hierarchy of every flag, its groups and their elements. Both methods
 * build fresh lists on each call and keep no state beyond the two injected dependencies. Display
 * names fall back to the No value wherever a Label is null or empty.
 */
using System.Collections.Generic;

using Domain;
using Domain.DynGui;

using Infrastructure.Extensions;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public class GroupElementDataProvider : IGroupElementDataProvider
    {
        private readonly WindowCache rdsWindowCache;
        private readonly IViewFilter viewFilter;

        public GroupElementDataProvider(WindowCache rdsWindowCache, IViewFilter viewFilter)
        {
            this.rdsWindowCache = rdsWindowCache;
            this.viewFilter = viewFilter;
        }

        public IEnumerable<IIncludedGroupElement> GetIncludedGroupElements()
        {
            var includedGroupElements = new List<IIncludedGroupElement>();
            viewFilter.FilterElements.ForEach(
                element =>
                {
                    // Filter entries whose numbers the cache does not resolve are skipped, so the
                    // result can be shorter than FilterElements.
                    var groupElement = rdsWindowCache.GetGroupElement(element.FlagNumber, element.GroupNumber, element.GroupElementNumber);
                    if (groupElement == null)
                    {
                        return;
                    }

                    // The key is rebuilt from the resolved element's own numbers, not the filter
                    // entry's; the last two names come from two levels and one level above the
                    // element, each falling back to No when its Label is empty.
                    includedGroupElements.Add(new IncludedGroupElement(
                                                  new GroupElementKey(groupElement.Group.Flag.FlagNo, groupElement.Group.GroupNo, groupElement.GroupElementNo),
                                                  groupElement,
                                                  string.IsNullOrEmpty(groupElement.Label) ? groupElement.No : groupElement.Label,
                                                  groupElement.HelpText,
                                                  groupElement.No,
                                                  string.IsNullOrEmpty(groupElement.Parent.Parent.Label) ? groupElement.Parent.Parent.No : groupElement.Parent.Parent.Label,
                                                  string.IsNullOrEmpty(groupElement.Parent.Label) ? groupElement.Parent.No : groupElement.Parent.Label));
                });
            return includedGroupElements;
        }

        public IEnumerable<IAvailableGroup> GetAllAvailableGroupElementsAsHierarchy()
        {
            var availableGroupElements = new List<IAvailableGroup>();
            // Builds two container levels per flag: a flag node holding one node per group, each
            // holding that group's elements, so elements only ever appear at the third level.
            rdsWindowCache.Flags.ForEach(flag =>
            {
                var flagName = string.IsNullOrEmpty(flag.Label)
                    ? flag.No
                    : flag.Label;

                var subGroups = new List<IAvailableGroup>();
                flag.Groups.ForEach(group =>
                {
                    var groupName = string.IsNullOrEmpty(group.Label)
                        ? group.No
                        : group.Label;

                    var groupElements = new List<IAvailableGroupElement>();
                    group.GroupElements.ForEach(groupElement =>
                    {
                        // Each element carries the already-resolved flag and group display names
                        // next to its key.
                        var key = new GroupElementKey(flag.FlagNo, group.GroupNo, groupElement.GroupElementNo);
                        var ge = new AvailableGroupElement(key, flagName, groupName, groupElement);
                        groupElements.Add(ge);
                    });

                    subGroups.Add(new AvailableGroup(groupName, groupElements));
                });

                availableGroupElements.Add(new AvailableGroup(flagName, subGroups));
            });

            return availableGroupElements;
        }
    }
}
