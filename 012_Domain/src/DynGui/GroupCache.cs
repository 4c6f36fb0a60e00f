/*
 * Holds one group of a flag in memory: its number, frame, help text, label, grid column and row,
 * and a list of GroupElementCache children. Adding an element gives it the next free position and
 * re-sorts the list by position and element number. Copying creates the new group through the
 * owning flag and then rebuilds each element through CreateGroupElement. Moving the group to
 * another flag notifies the EnableDisableManager about every field and both flags, renumbers the
 * group within the new flag and records the move.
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

    public class GroupCache : DynDataCache, IGroupDefinition, IElementsGroup
    {
        private const string DefaultGroupElementXslTemplate = "element";
        private readonly List<GroupElementCache> groupElements;
        private FlagCache flag;
        private bool frame;
        private string groupNo;
        private string helpText;
        private int columnPosition;
        private int rowPosition;

        /// <summary>
        /// The label becomes the base name and the row position becomes the base position, so
        /// Position starts equal to RowPosition; the RowPosition setter does not update Position
        /// afterwards.
        /// </summary>
        public GroupCache(FlagCache flag, string groupNo, bool frame, string helpText, string label, int columnPosition, int rowPosition, string template)
            : base(label, template, rowPosition)
        {
            this.flag = flag;
            this.groupNo = groupNo;
            this.frame = frame;
            this.helpText = helpText;
            this.columnPosition = columnPosition;
            this.rowPosition = rowPosition;
            this.groupElements = new List<GroupElementCache>();
        }

        public override IEnumerable<DynDataCache> Children
        {
            // Returns a snapshot copy, so the element list can change while callers enumerate it.
            get { return new List<DynDataCache>(this.GroupElements); }
        }

        public int ColumnPosition
        {
            get
            {
                return columnPosition;
            }

            set
            {
                if (columnPosition == value)
                {
                    return;
                }

                columnPosition = value;
                HasChanged = true;
            }
        }

        public IEnumerable<GroupElementCache> GroupElements
        {
            get { return this.groupElements; }
        }

        IEnumerable<IElementDefinition> IElementsGroup.GroupElements
        {
            // Exposes the same sequence under the interface's element type.
            get { return GroupElements; }
        }

        public FlagCache Flag
        {
            get { return flag; }
        }

        public string GroupNo
        {
            get
            {
                return groupNo;
            }

            set
            {
                if (groupNo == value)
                {
                    return;
                }

                groupNo = value;
                HasChanged = true;
            }
        }

        public string HelpText
        {
            get
            {
                return helpText;
            }

            set
            {
                if (helpText == value)
                {
                    return;
                }

                helpText = value;
                HasChanged = true;
            }
        }

        public bool IsFramed
        {
            get
            {
                return frame;
            }

            set
            {
                // An unchanged value marks no change; HasChanged ignores false, so earlier
                // pending changes stay.
                HasChanged = frame != value;
                frame = value;
            }
        }

        public override string No
        {
            // Joins the flag number and the group number, e.g. "10" and "12" give "1012"; a null
            // group number adds nothing.
            get { return flag.FlagNo + groupNo; }
        }

        public override DynDataCache Parent
        {
            get { return flag; }
        }

        public int RowPosition
        {
            get
            {
                return rowPosition;
            }

            set
            {
                if (rowPosition == value)
                {
                    return;
                }

                rowPosition = value;
                HasChanged = true;
            }
        }

        public void AddGroupElement(GroupElementCache element)
        {
            this.groupElements.Add(element);
            SortChildren();
        }

        public override void AppendChild(DynDataCache child)
        {
            // The position is set before adding, because AddGroupElement sorts by it.
            child.Position = this.GetNextAvailablePosition();
            this.AddGroupElement((GroupElementCache)child);
        }

        public override DynDataCache CopyCache(int copyIndex, EnableDisableManager manager)
        {
            // CreateGroup already adds the new group to the flag, so the copy is in place before
            // its values are copied.
            GroupCache newGroup = flag.CreateGroup();
            newGroup.CopyFrom(this, manager);
            // A null label gives an empty label; otherwise the copy index is appended, e.g.
            // "Pipes" with index 3 becomes "Pipes 3".
            newGroup.Label = this.Label != null ? string.Format("{0} {1}", this.Label, copyIndex) : string.Empty;
            return newGroup;
        }

        public override void CopyFrom(DynDataCache copyFrom, EnableDisableManager manager)
        {
            // Only this exact type is accepted, so subclasses are rejected as well.
            if (copyFrom.GetType() != typeof(GroupCache))
            {
                throw new ArgumentException("GroupCache.CopyFrom() CopyFrom has invalid type: '" + copyFrom.GetType().Name
                                            + "'", "copyFrom");
            }

            GroupCache group = (GroupCache)copyFrom;
            this.GroupNo = group.GroupNo;
            this.IsFramed = group.IsFramed;
            this.HelpText = group.HelpText;
            this.Label = group.Label;
            this.Template = group.Template;
            // The column is copied but the row is not, so the row stays where CreateGroup placed
            // it.
            this.ColumnPosition = group.ColumnPosition;
            // Existing elements are kept; each source element becomes a fresh element from
            // CreateGroupElement, which has already positioned and added it before CopyFrom fills
            // it in.
            foreach (DynDataCache child in group.Children.AsList())
            {
                GroupElementCache element = this.CreateGroupElement();
                element.CopyFrom(child, manager);
            }
        }

        public override DynDataCache CreateChild()
        {
            // The new element has no number, label or help text, uses template "element", owner
            // alignment 0 and type TypeOnly.
            var groupElement = new GroupElementCache(this, null, null, null, 0, DefaultGroupElementXslTemplate, 0, ElementType.TypeOnly)
            {
                IsNew = true
            };
            groupElement.Position = this.GetNextAvailablePosition();
            this.AddGroupElement(groupElement);
            return groupElement;
        }

        public GroupElementCache CreateGroupElement()
        {
            return (GroupElementCache)this.CreateChild();
        }

        public string GetAvailableGroupElementNo(GroupElementCache newGroupElement)
        {
            // Every other element's GroupElementNo must parse as an integer, or int.Parse throws;
            // counting starts at 10, e.g. existing 10 and 12 give "11".
            var existingGroupElementNos = groupElements.Where(ge => ge != newGroupElement).Select(ge => int.Parse(ge.GroupElementNo)).ToList();
            var result = 10;
            while (existingGroupElementNos.Contains(result))
            {
                ++result;
            }
            return result.ToString(CultureInfo.InvariantCulture);
        }

        public override void PrintContent()
        {
            foreach (var groupElement in groupElements)
            {
                groupElement.PrintContent();
            }
        }

        public override void RemoveChild(DynDataCache child)
        {
            // A child that is not in the list is ignored.
            this.groupElements.RemoveAll(e => e == child);
        }

        public void RemoveDeletedGroupElements()
        {
            this.groupElements.RemoveAll(e => e.IsDeleted);
        }

        public override void SetNewParent(DynDataCache newParent, EnableDisableManager manager)
        {
            // The old flag and number are captured before the reassignment so the move record can
            // refer to them.
            var oldFlag = flag;
            var oldGroupNo = groupNo;
            var newFlag = (FlagCache)newParent;
            foreach (var element in this.groupElements)
            {
                foreach (var field in element.Fields)
                {
                    // Passes true for every field, whereas GroupElementCache passes whether the
                    // flag number differs.
                    manager.NotifyFieldWasMoved(field, true);
                }
            }
            // Both flags are notified, even when they are the same object.
            manager.NotifyFlagWasChanged(oldFlag);
            manager.NotifyFlagWasChanged(newFlag);
            // Only the parent reference and the number change here; the method adds to no group
            // list and removes from none.
            flag = newFlag;
            // The number is chosen after the reassignment so it is free among the new flag's
            // groups; this group is excluded from the check.
            GroupNo = flag.GetAvailableGroupNo(this);
            manager.MovedDynDataCache = new MovedGroup(this, oldFlag, flag, oldGroupNo, manager.GroupTableName);
        }

        public override void SortChildren()
        {
            // Orders by position, then by GroupElementNo compared ordinally, so "9" sorts after
            // "10".
            this.groupElements.Sort((e1, e2) =>
            {
                if (e1.Position != e2.Position)
                {
                    return e1.Position.CompareTo(e2.Position);
                }

                return string.Compare(e1.GroupElementNo, e2.GroupElementNo, StringComparison.Ordinal);
            });
        }
    }
}
