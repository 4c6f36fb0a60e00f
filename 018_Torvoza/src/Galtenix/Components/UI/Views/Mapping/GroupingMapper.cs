/*
 * Shared mapping steps for one GroupBy value. A subclass builds the specific Group, then this
 * class copies the source group's commands and maps its children through a supplied callback.
 */
using System;
using System.Collections.Generic;
using Integration.Components;
using Integration.Components.Grouping;
using System.Linq;
using Infrastructure.Extensions;

namespace Galtenix.Components.UI.Views.Mapping
{
    public abstract class GroupingMapper<T> : IMapGroups where T : Group
    {
        private readonly GroupBy supportedGroupBy;

        protected GroupingMapper(GroupBy supportedGroupBy)
        {
            this.supportedGroupBy = supportedGroupBy;
        }

        public Group MapFrom(LinkedInstancesGroup group, Func<LinkedInstancesGroup, Group> mapChild)
        {
            var result = Map(group);
            // AddRange enumerates at once, so the children are mapped here and appended after any
            // rows that MapSpecific already added.
            result.Add(group.Children.Select(mapChild));
            return result;
        }

        /// <summary>
        /// MapSpecific runs first so that the commands land on the row it built.
        /// </summary>
        private T Map(LinkedInstancesGroup group)
        {
            var result = MapSpecific(group);
            result.AddCommands(group.Commands);
            result.AddPlanCommands(group.SimplePlanCommands);
            result.AddModelCommands(group.SimpleModelCommands);

            result.AggregateModelCommand = group.AggregateModelCommand;
            result.AggregatePlanCommand = group.AggregatePlanCommand;
            result.AggregateSyncCommand = group.AggregateSyncCommand;

            return result;
        }

        public bool CanMap(LinkedInstancesGroup instance)
        {
            return instance.GroupedBy == supportedGroupBy;
        }

        protected abstract T MapSpecific(LinkedInstancesGroup group);

        protected string BuildLabel(IEnumerable<string> strings)
        {
            // True when every string is null or whitespace, which includes an empty sequence; in
            // that case the label is empty instead of a joined list.
            var validStrings = strings.All(string.IsNullOrWhiteSpace);
            return validStrings ? string.Empty : strings.ToCommaSpaceSeparatedString();
        }
    }
}
