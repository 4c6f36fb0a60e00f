/*
 * A labeled node in the attribute hierarchy that holds nested groups and its own attributes.
 */
using System.Collections.Generic;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IAttributeGroup : ILabeledItem
    {
        IEnumerable<IAttributeGroup> Groups { get; }
        List<IAttribute> Attributes { get; } 
		bool CanCompactGroup { get; }
    }
}
