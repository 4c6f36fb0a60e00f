/*
 * Immutable picker tree node built either from child groups, leaving its elements empty, or from
 * group elements, leaving its subgroups empty, so each node holds one kind of child. HelpText is
 * always empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public class AvailableGroup : IAvailableGroup
    {
        public AvailableGroup(
            string label,
            IEnumerable<IAvailableGroup> subGroups)
        {
            Label = label;
            HelpText = string.Empty;
            GroupElements = Enumerable.Empty<IAvailableGroupElement>();
            SubGroups = subGroups;
        }

        public AvailableGroup(
            string label,
            IEnumerable<IAvailableGroupElement> groupElements)
        {
            Label = label;
            HelpText = string.Empty;
            // ToList copies the elements when the node is built, while subGroups is stored as
            // passed.
            GroupElements = groupElements.ToList();
            SubGroups = Enumerable.Empty<IAvailableGroup>();
        }

        public string Label { get; }

        public string HelpText { get; }

        public IEnumerable<IAvailableGroup> SubGroups { get; }

        public IEnumerable<IAvailableGroupElement> GroupElements { get; }
    }
}
