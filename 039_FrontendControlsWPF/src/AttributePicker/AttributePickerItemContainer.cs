using System;
using System.Collections.Generic;
using System.Linq;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// One node of the attribute picker tree: an attribute, or a group with its sub-groups and
    /// attributes. It is the item of the tree's selection and of its double-click event.
    /// </summary>
    public class AttributePickerItemContainer
    {
        private readonly Func<IAttribute, bool> isInUse;

        public AttributePickerItemContainer(ILabeledItem model, IEnumerable<AttributePickerItemContainer> children, Func<IAttribute, bool> isInUse)
        {
            Model = model;
            Children = children.ToList();
            this.isInUse = isInUse;
        }

        /// <summary>
        /// The attribute (IAttribute) or the group (IAttributeGroup) this node shows.
        /// </summary>
        public ILabeledItem Model { get; }

        public IReadOnlyList<AttributePickerItemContainer> Children { get; }

        public string Label => Model.Label;

        public string HelpText => Model.HelpText;

        /// <summary>
        /// The attribute itself, or every attribute below the group; attributes already in use are
        /// left out.
        /// </summary>
        public IEnumerable<IAttribute> GetAttributes()
        {
            var attribute = Model as IAttribute;
            var attributes = attribute != null ? new[] { attribute } : Children.SelectMany(child => child.GetAttributes());
            return attributes.Where(a => !isInUse(a)).ToList();
        }

        /// <summary>
        /// This node and every node below it.
        /// </summary>
        public IEnumerable<AttributePickerItemContainer> SubTree()
        {
            return new[] { this }.Concat(Children.SelectMany(child => child.SubTree()));
        }

        public override string ToString() => Label;
    }
}
