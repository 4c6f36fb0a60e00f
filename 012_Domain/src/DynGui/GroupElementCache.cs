/*
 * Holds one group element in memory: its number, label, help text, owner alignment, element type
 * and a list of FieldCache children. New fields get the next free position and the Logic type, and
 * the list is re-sorted by position and field number after each addition. Copying goes through the
 * owning group and rebuilds every field through CreateField. Moving to another group notifies the
 * EnableDisableManager about the fields and the affected flags, renumbers the element within its
 * new group and records the move.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
namespace Domain.DynGui
{
    using Infrastructure;
    using Infrastructure.DynGUI;
    using Infrastructure.Extensions;

    public class GroupElementCache : DynDataCache, IElementDefinition
    {
        private const string DefaultFieldXslTemplate = "field";
        private readonly List<FieldCache> fields;
        private GroupCache group;
        private ElementType elementType;
        private string groupElementNo;
        private string helpText;
        private int ownerAlignment;

        /// <summary>
        /// Creates an element with no group, template or number; No and FullName read through the
        /// group and throw NullReferenceException for such an element.
        /// </summary>
        public GroupElementCache(string label)
            : base(label, null, 0)
        {
            this.group = null;
            this.fields = new List<FieldCache>();
        }

        /// <summary>
        /// Fixes the element type to TypeOnly; the eight-parameter overload takes the type as an
        /// argument.
        /// </summary>
        public GroupElementCache(GroupCache group, string groupElementNo, string label, string helpText, int position,
            string template, int ownerAlignment)
            : base(label, template, position)
        {
            this.group = group;
            this.groupElementNo = groupElementNo;
            this.helpText = helpText;
            this.ownerAlignment = ownerAlignment;
            this.elementType = ElementType.TypeOnly;

            this.fields = new List<FieldCache>();
        }

        public GroupElementCache(GroupCache group, string groupElementNo, string label, string helpText, int position,
            string template, int ownerAlignment, ElementType elementType)
            : base(label, template, position)
        {
            this.group = group;
            this.groupElementNo = groupElementNo;
            this.helpText = helpText;
            this.ownerAlignment = ownerAlignment;
            this.elementType = elementType;

            this.fields = new List<FieldCache>();
        }

        public override IEnumerable<DynDataCache> Children
        {
            get { return new List<DynDataCache>(fields); }
        }

        public ElementType ElementType
        {
            get { return this.elementType; }
            set {
                if (elementType == value) {
                    return;
                }

                elementType = value;
                HasChanged = true;
            }
        }

        public int FieldCount
        {
            get { return fields.Count; }
        }

        public IList<FieldCache> Fields
        {
            get { return this.fields; }
        }

        IList<IFieldDefinition> IElementDefinition.Fields
        {
            // Builds a new list on each call, so changes to the returned list do not reach fields.
            get { return this.Fields.Cast<IFieldDefinition>().ToList(); }
        }

        public string FullName
        {
            get
            {
                // Joins the flag name, the group label and this element's label, each followed by
                // " / " and skipped when null or empty.
                var sb = new StringBuilder();
                if (!String.IsNullOrEmpty(group.Flag.Name))
                {
                    sb.Append(group.Flag.Name);
                    sb.Append(" / ");
                }
                if (!String.IsNullOrEmpty(group.Label))
                {
                    sb.Append(group.Label);
                    sb.Append(" / ");
                }
                if (!String.IsNullOrEmpty(this.Label))
                {
                    sb.Append(this.Label);
                    sb.Append(" / ");
                }

                // When nothing was appended the builder is empty; any single part makes it at
                // least four characters long.
                if (sb.Length < 3)
                {
                    return sb.ToString();
                }

                // Cuts the last two characters, the "/ " of the final separator, so "Main / Pipes
                // / " becomes "Main / Pipes " with the space before it kept.
                return sb.ToString().Substring(0, sb.Length - 2);
            }
        }

        public GroupCache Group
        {
            get { return group; }
        }

        public string GroupElementNo
        {
            get
            {
                return groupElementNo;
            }

            set
            {
                if (groupElementNo == value)
                {
                    return;
                }

                groupElementNo = value;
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

        public override string No
        {
            // Joins flag, group and element numbers, e.g. "10", "11" and "12" give "101112".
            get { return string.Format("{0}{1}{2}", group.Flag.FlagNo, group.GroupNo, groupElementNo); }
        }

        public int OwnerAlignment
        {
            get
            {
                return ownerAlignment;
            }

            set
            {
                if (ownerAlignment == value)
                {
                    return;
                }

                ownerAlignment = value;
                HasChanged = true;
            }
        }

        public override DynDataCache Parent
        {
            get { return group; }
        }

        public void AddField(FieldCache field)
        {
            this.fields.Add(field);
            SortChildren();
        }

        public override void AppendChild(DynDataCache child)
        {
            // The position is set before adding, because AddField sorts by it.
            child.Position = this.GetNextAvailablePosition();
            this.AddField((FieldCache)child);
        }

        public override DynDataCache CopyCache(int copyIndex, EnableDisableManager manager)
        {
            // CreateGroupElement already adds the new element to the group, so the copy is in
            // place before its values are copied.
            GroupElementCache newGroupElement = group.CreateGroupElement();
            newGroupElement.CopyFrom(this, manager);
            // A null label gives an empty label; otherwise the copy index is appended, e.g.
            // "Inlet" with index 2 becomes "Inlet 2".
            newGroupElement.Label = this.Label != null ? string.Format("{0} {1}", this.Label, copyIndex) : string.Empty;

            return newGroupElement;
        }

        public override void CopyFrom(DynDataCache copyFrom, EnableDisableManager manager)
        {
            // Only this exact type is accepted, so subclasses are rejected as well.
            if (copyFrom.GetType() != typeof(GroupElementCache))
            {
                throw new ArgumentException("GroupElementCache.CopyFrom() CopyFrom has invalid type: '" + copyFrom.GetType().Name
                                            + "'", "copyFrom");
            }

            GroupElementCache element = (GroupElementCache)copyFrom;
            this.GroupElementNo = element.GroupElementNo;
            this.Label = element.Label;
            this.HelpText = element.HelpText;
            this.Template = element.Template;
            this.ElementType = element.ElementType;
            this.OwnerAlignment = element.OwnerAlignment;
            var oldFieldNewFieldMap = new Dictionary<FieldCache, FieldCache>();
            // Existing fields are kept; each source field is copied into a fresh field from
            // CreateField, which has already positioned and added it.
            foreach (FieldCache child in element.Children.AsList())
            {
                FieldCache newField = this.CreateField();
                newField.CopyFrom(child, manager);
                oldFieldNewFieldMap.Add(child, newField);
            }
        }

        public override DynDataCache CreateChild()
        {
            // Passes no field number, empty value arrays and FieldDataType.None, then the
            // initializer sets the type to Logic, so every new field starts as Logic.
            var field = new FieldCache(this, null, null, FieldDataType.None, 0, false, null, new object[]
                {
                }, new string[]
                {
                }, 0, false, null, false, false, null, 0, 0, DefaultFieldXslTemplate, string.Empty, null, 0, 0, 0, null, 0)
            {
                IsNew = true,
                Type = FieldDataType.Logic
            };

            field.Position = this.GetNextAvailablePosition();
            this.AddField(field);
            return field;
        }

        public FieldCache CreateField()
        {
            return (FieldCache)this.CreateChild();
        }

        public string GetAvailableFieldNo(FieldCache newField)
        {
            // Every other field's FieldNo must parse as an integer, or int.Parse throws; counting
            // starts at 10, e.g. existing 10 and 11 give "12".
            var existingFieldNos = this.fields.Where(f => f != newField).Select(f => int.Parse(f.FieldNo)).ToList();

            var result = 10;
            while (existingFieldNos.Contains(result))
            {
                ++result;
            }
            return result.ToString(CultureInfo.InvariantCulture);
        }

        public override void PrintContent()
        {
            foreach (var field in fields)
            {
                field.PrintContent();
            }
        }

        public override void RemoveChild(DynDataCache child)
        {
            // Children that are not FieldCache are ignored.
            var fieldChild = child as FieldCache;
            if (fieldChild != null)
            {
                this.fields.RemoveAll(f => f == fieldChild);
            }
        }

        public void RemoveDeletedFields()
        {
            // Drops fields marked deleted from this list only; nothing else is notified.
            this.fields.RemoveAll(f => f.IsDeleted);
        }

        public override void SetNewParent(DynDataCache newParent, EnableDisableManager manager)
        {
            var oldGroup = group;
            var oldGroupElementNo = groupElementNo;
            var newGroup = (GroupCache)newParent;
            // Flags are compared by number, so a move between two groups whose flags share the
            // number "10" counts as no flag change: fields are notified with false and only the
            // old flag is notified.
            bool flagHasChanged = oldGroup.Flag.FlagNo != newGroup.Flag.FlagNo;
            foreach (var field in this.fields)
            {
                manager.NotifyFieldWasMoved(field, flagHasChanged);
            }
            manager.NotifyFlagWasChanged(oldGroup.Flag);
            if (flagHasChanged)
            {
                manager.NotifyFlagWasChanged(newGroup.Flag);
            }
            // Only the parent reference and the number change here; the method adds to no element
            // list and removes from none.
            group = newGroup;
            // The number is chosen after the reassignment so it is free within the new group; this
            // element is excluded from the check.
            GroupElementNo = group.GetAvailableGroupElementNo(this);
            manager.MovedDynDataCache = new MovedGroupElement(this, oldGroup, group, oldGroupElementNo, manager.GroupElementTableName);
        }

        public override void SortChildren()
        {
            // Orders by position, then by FieldNo compared ordinally, so "9" sorts after "10".
            this.fields.Sort((f1, f2) =>
            {
                if (f1.Position != f2.Position)
                {
                    return f1.Position.CompareTo(f2.Position);
                }

                return string.Compare(f1.FieldNo, f2.FieldNo, StringComparison.Ordinal);
            });
        }
    }
}
