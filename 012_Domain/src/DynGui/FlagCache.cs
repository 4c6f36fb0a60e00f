/*
 * Holds one flag's settings and its groups in memory; the flag belongs to a WindowCache and owns a
 * list of GroupCache children. Each setter raises HasChanged only when the value actually changes.
 * Groups added through CreateChild, AppendChild or AddGroup trigger a re-sort by column, row and
 * group number, and Columns relies on that order to split the groups into column lists. Copying
 * asks the window for a new flag and then runs CopyFrom, which rebuilds each source group through
 * CreateGroup before copying its values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace Domain.DynGui
{
    using Infrastructure;
    using Infrastructure.DynGUI;
    using Infrastructure.Extensions;

    public class FlagCache : DynDataCache, IFlagDefinition
    {
        /// <summary>
        /// Template name given to every group made by CreateChild.
        /// </summary>
        private const string DefaultGroupXslTemplate = "group";
        private readonly WindowCache window;
        /// <summary>
        /// Kept sorted by SortChildren after each addition made through this class; the Groups
        /// property exposes this same list, so anything added through it stays unsorted until
        /// SortChildren runs again.
        /// </summary>
        private readonly List<GroupCache> groups;
        private string name;
        private bool enabled;
        private string flagNo;
        /// <summary>
        /// The constructor does not set this, so it stays null until the Placement setter runs.
        /// </summary>
        private string placement;

        public FlagCache(WindowCache window, string name, string flagNo, bool enabled, int position, string template)
            : base(name, template, position)
        {
            this.window = window;
            this.name = name;
            this.flagNo = flagNo;
            this.enabled = enabled;
            this.groups = new List<GroupCache>();
        }

        public override IEnumerable<DynDataCache> Children
        {
            // Returns a snapshot copy, so adding or removing groups while enumerating it does not
            // break the enumeration.
            get { return new List<DynDataCache>(groups); }
        }

        public IList<IList<GroupCache>> Columns
        {
            get
            {
                IList<IList<GroupCache>> result = new List<IList<GroupCache>>();
                IList<GroupCache> actualColumn = null;
                // Sorting first puts each column's groups next to each other, so every column
                // appears once in the result; this also reorders the live groups list.
                SortChildren();

                GroupCache prev = null;
                foreach (GroupCache group in groups)
                {
                    // A new column starts with the first group and wherever the column position
                    // changes, e.g. positions 1, 1, 2 give [[a, b], [c]]; a flag with no groups
                    // gives an empty list.
                    if (prev == null)
                    {
                        actualColumn = new List<GroupCache> { group };
                        result.Add(actualColumn);
                    }
                    else if (prev.ColumnPosition == group.ColumnPosition)
                    {
                        actualColumn.Add(group);
                    }
                    else
                    {
                        actualColumn = new List<GroupCache> { group };
                        result.Add(actualColumn);
                    }

                    prev = group;
                }

                return result;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                if (enabled == value)
                {
                    return;
                }

                enabled = value;
                HasChanged = true;
            }
        }

        public string FlagNo
        {
            get
            {
                return flagNo;
            }

            set
            {
                if (flagNo == value)
                {
                    return;
                }

                flagNo = value;
                HasChanged = true;
            }
        }

        public override string Name
        {
            get
            {
                return name;
            }

            set
            {
                if (name == value)
                {
                    return;
                }

                name = value;
                HasChanged = true;
                // The label follows the name, so renaming also relabels the flag.
                Label = name;
            }
        }

        public override string No
        {
            get
            {
                // The flag number serves as this node's number; GroupCache and GroupElementCache
                // put it in front of their own numbers.
                return flagNo;
            }
        }

        public override DynDataCache Parent
        {
            get { return window; }
        }

        public string Placement
        {
            get
            {
                return placement;
            }

            set
            {
                if (placement == value)
                {
                    return;
                }

                placement = value;
                HasChanged = true;
            }
        }

        public WindowCache Window
        {
            get { return window; }
        }

        IList<IGroupDefinition> IFlagDefinition.Groups
        {
            get { return ListExtensions.Cast<IGroupDefinition>(groups); }
        }

        public IList<GroupCache> Groups
        {
            // Returns the live list, not a copy.
            get { return this.groups; }
        }

        public void AddGroup(GroupCache newGroup)
        {
            groups.Add(newGroup);
            SortChildren();
        }

        public override void AppendChild(DynDataCache child)
        {
            // Throws InvalidCastException unless child is a GroupCache.
            var gs = (GroupCache)child;
            // The group goes into the highest used column and one row below the highest row of any
            // column, e.g. groups at (1,1) and (2,3) give column 2, row 4; an empty flag gives
            // column 1, row 1.
            int maxColumn = this.GetChildrenMaxColumnPosition();
            gs.ColumnPosition = maxColumn == 0 ? 1 : maxColumn;
            int maxRow = this.GetChildrenMaxRowPosition();
            gs.RowPosition = maxRow == 0 ? 1 : maxRow + 1;
            this.AddGroup(gs);
        }

        public override DynDataCache CopyCache(int copyIndex, EnableDisableManager manager)
        {
            FlagCache newFlag = window.CreateFlag();
            newFlag.CopyFrom(this, manager);
            // A null name gives an empty name; otherwise the copy index is appended, e.g. "Main"
            // with index 2 becomes "Main 2". Setting Name also sets Label.
            newFlag.Name = this.name != null ? string.Format("{0} {1}", this.name, copyIndex) : string.Empty;

            return newFlag;
        }

        public override void CopyFrom(DynDataCache copyFrom, EnableDisableManager manager)
        {
            // Only this exact type is accepted, so subclasses of FlagCache are rejected as well.
            if (copyFrom.GetType() != typeof(FlagCache))
            {
                throw new ArgumentException("FlagCache.CopyFrom() CopyFrom has invalid type: '" + copyFrom.GetType().Name
                                          + "'", "copyFrom");
            }

            FlagCache flag = (FlagCache)copyFrom;
            this.FlagNo = flag.FlagNo;
            this.Name = flag.Name;
            this.Enabled = flag.Enabled;
            this.Template = flag.Template;
            // Existing groups are kept; each source group is copied into a fresh group from
            // CreateGroup, which has already placed and sorted it before CopyFrom overwrites its
            // column.
            foreach (DynDataCache child in flag.Children.AsList())
            {
                GroupCache group = this.CreateGroup();
                group.CopyFrom(child, manager);
            }
            // A re-sort is needed because the copied column positions were set after each group
            // had already been sorted into place.
            this.SortChildren();
        }

        public override DynDataCache CreateChild()
        {
            var group = new GroupCache(this, null, false, null, null, 1, 1, DefaultGroupXslTemplate)
            {
                IsNew = true
            };

            // An empty flag starts at column 1, row 1; otherwise the group goes into the lowest
            // used column, one row below the highest row of any column, e.g. (1,2) and (3,5) give
            // column 1, row 6.
            if (this.groups.Count == 0)
            {
                group.ColumnPosition = 1;
                group.RowPosition = 1;
            }
            else
            {
                int columnPosition = this.groups.Min(g => g.ColumnPosition);
                group.ColumnPosition = columnPosition;
                int rowPosition = this.groups.Max(g => g.RowPosition);
                group.RowPosition = rowPosition + 1;
            }
            this.AddGroup(group);

            return group;
        }

        public GroupCache CreateGroup()
        {
            return (GroupCache)this.CreateChild();
        }

        public string GetAvailableGroupNo(GroupCache newGroup)
        {
            // Every other group's GroupNo must parse as an integer, or int.Parse throws; newGroup
            // is excluded so its own number does not block it.
            var existingGroupNos = groups.Where(g => g != newGroup).Select(g => int.Parse(g.GroupNo)).ToList();
            // Counts upward from 10 to the first unused number, e.g. existing 10, 11 and 13 give
            // "12".
            var result = 10;
            while (existingGroupNos.Contains(result))
            {
                ++result;
            }
            return result.ToString(CultureInfo.InvariantCulture);
        }

        public override void PrintContent()
        {
            foreach (var group in this.groups)
            {
                group.PrintContent();
            }
        }

        public override void RemoveChild(DynDataCache child)
        {
            // A child that is not in the list is ignored.
            this.groups.RemoveAll(g => g == child);
        }

        public void RemoveDeletedGroups()
        {
            // Drops groups marked deleted from this list only; nothing else is notified.
            this.groups.RemoveAll(g => g.IsDeleted);
        }

        public override void SetNewParent(DynDataCache newParent, EnableDisableManager manager)
        {
            // A flag cannot be moved to another parent; any attempt throws.
            throw new NotSupportedException();
        }

        public override void SortChildren()
        {
            // Orders by column, then row, then GroupNo compared ordinally, so "9" sorts after "10"
            // and a null GroupNo sorts first.
            this.groups.Sort((g1, g2) =>
            {
                int result = g1.ColumnPosition.CompareTo(g2.ColumnPosition);
                if (result != 0)
                {
                    return result;
                }

                result = g1.RowPosition.CompareTo(g2.RowPosition);
                if (result != 0)
                {
                    return result;
                }

                return string.Compare(g1.GroupNo, g2.GroupNo, StringComparison.Ordinal);
            });
        }

        private int GetChildrenMaxColumnPosition()
        {
            // Enumerable.Max throws on an empty sequence, so an empty flag reports 0, which
            // AppendChild turns into column 1.
            if (this.groups.Count == 0)
            {
                return 0;
            }

            return this.groups.Max(c => c.ColumnPosition);
        }

        private int GetChildrenMaxRowPosition()
        {
            // Uses the same empty guard; AppendChild turns 0 into row 1.
            if (this.groups.Count == 0)
            {
                return 0;
            }

            return this.groups.Max(c => c.RowPosition);
        }
    }
}
