/*
 * Wraps either one available group or one available group element as a tree node, exposing
 * whichever was given through Model and the child containers through Children.
 * GetAvailableGroupElementsRecursive turns a node into the elements it stands for, which is how
 * the picker view model resolves a selected or double-clicked group into elements.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

using Infrastructure.Extensions;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    [DebuggerDisplay("GroupElementPickerItemContainer: {this.Model}")]
    public class GroupElementPickerItemContainer
    {
        private readonly IAvailableGroup groupInstance;
        private readonly IAvailableGroupElement groupElementInstance;

        internal GroupElementPickerItemContainer(
            IAvailableGroup group,
            IEnumerable<GroupElementPickerItemContainer> children)
        {
            this.groupInstance = group;
            this.Children = new ObservableCollection<GroupElementPickerItemContainer>(children);
        }

        internal GroupElementPickerItemContainer(
            IAvailableGroupElement groupElement)
        {
            this.groupElementInstance = groupElement;
            this.Children = new ObservableCollection<GroupElementPickerItemContainer>();
        }

        /// <summary>
        /// The group takes precedence; an element container leaves groupInstance null, so Model
        /// falls through to the element.
        /// </summary>
        public IDynGuiItem Model => groupInstance != null
            ? (IDynGuiItem)this.groupInstance
            : this.groupElementInstance;

        public ObservableCollection<GroupElementPickerItemContainer> Children { get; }

        public IEnumerable<IAvailableGroupElement> GetAvailableGroupElementsRecursive()
        {
            var group = this.Model as IAvailableGroup;
            var element = this.Model as IAvailableGroupElement;
            var result = new List<IAvailableGroupElement>();

            if (group != null)
            {
                // A group with its own elements yields only those and ignores its subgroups;
                // otherwise elements are collected from the groups that Map produces from
                // SubGroups, given an always-true predicate and the SubGroups selector.
                if (group.GroupElements.Any())
                {
                    result.AddRange(group.GroupElements);
                }
                else
                {
                    var expanded = group.SubGroups
                        .Map(g => true, g => g.SubGroups)
                        .ToList()
                        .SelectMany(g => g.GroupElements);

                    result.AddRange(expanded);
                }
            }
            else
            {
                // An element container yields just its single element.
                result.Add(element);
            }

            return result;
        }
    }
}
