using System.Collections.Generic;
using System.Linq;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// A group of the picker's hierarchy: its own attributes and its sub-groups under a label.
    /// </summary>
    public class AttributeGroup : IAttributeGroup
    {
        public AttributeGroup(IEnumerable<IAttribute> attributes, IEnumerable<IAttributeGroup> groups, string label)
        {
            Attributes = attributes.ToList();
            Groups = groups.ToList();
            Label = label;
        }

        public IEnumerable<IAttributeGroup> Groups { get; }
        public List<IAttribute> Attributes { get; }
        public bool CanCompactGroup { get; set; } = true;
        public string Label { get; }
        public string HelpText => null;
        public bool IsReadOnly => false;
    }
}
