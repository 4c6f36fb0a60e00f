/*
 * Holds an ordered list of property groups and builds or filters them by property definition.
 * Definitions are sorted by Category into groups with one row per definition.
 * CreateFromDefinitions puts those groups straight into a new collection, while AddGroups sends
 * each one through AddGroup, which drops any group that reports it cannot be added to the property
 * panel. GetGroupsFor narrows each group to the rows that match a given set of definitions.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;

namespace Frontend.Controls.WPF.Property
{
    public class DisplayablePropertiesGroupCollection : IDisplayablePropertiesGroupCollection
    {
        private readonly List<IDisplayablePropertiesGroup> groups;

        public DisplayablePropertiesGroupCollection()
        {
            groups = new List<IDisplayablePropertiesGroup>();
        }

        public DisplayablePropertiesGroupCollection(IEnumerable<IDisplayablePropertiesGroup> displayablePropertiesGroups)
        {
            groups = displayablePropertiesGroups.ToList();
        }

        public IEnumerable<IDisplayablePropertiesGroup> Groups => groups;

        /// <summary>
        /// Flattens every group's definitions in group order and copies them into a new list on
        /// each access.
        /// </summary>
        public IEnumerable<IDisplayablePropertyDefinition> Definitions => Groups.SelectMany(g => g.Definitions).ToList();

        public static DisplayablePropertiesGroupCollection Empty()
        {
            return new DisplayablePropertiesGroupCollection();
        }

        public static DisplayablePropertiesGroupCollection CreateFromDefinitions(IEnumerable<IDisplayablePropertyDefinition> definitions)
        {
            // A null Category and an empty one both map to the empty label, so they share one
            // group, and groups come out in the order each category first appears. For example,
            // categories "A", null, "A", "" give group "A" with two rows and group "" with two
            // rows. These groups go straight to the constructor and skip AddGroup's check.
            return new DisplayablePropertiesGroupCollection(from attributeGroup in definitions.GroupBy(x => string.IsNullOrEmpty(x.Category) ? string.Empty : x.Category,
                                                                                                       (label, fields) =>
                                                                                                               new DisplayablePropertiesGroup(label, fields.Select(f => new DisplayablePropertiesRow(f))))
                                                            select attributeGroup);
        }

        public IEnumerable<IDisplayablePropertiesGroup> GetGroupsFor(IEnumerable<IDisplayablePropertyDefinition> definitions)
        {
            // Builds fresh groups that hold only the matching rows and keeps those that can still
            // show. The query is lazy, so it runs again on each enumeration and each run creates
            // new group objects.
            return Groups.Select(g => new DisplayablePropertiesGroup(g.Label, g.GetRowsFor(definitions)))
                         .Where(group => group.CanShowInPropertyPanel(definitions));
        }

        public void AddGroups(IEnumerable<IDisplayablePropertyDefinition> definitions)
        {
            (from attributeGroup in definitions.GroupBy(x => string.IsNullOrEmpty(x.Category) ? string.Empty : x.Category,
                                                        (label, fields) =>
                                                                new DisplayablePropertiesGroup(label, fields.Select(f => new DisplayablePropertiesRow(f))))
             select attributeGroup).ForEach(AddGroup);
        }

        public void AddGroup(IDisplayablePropertiesGroup group)
        {
            // A group that cannot be added is skipped silently, with no error or return value.
            if (!group.CanAddToPropertyPanel()) return;
            groups.Add(group);
        }
    }
}
