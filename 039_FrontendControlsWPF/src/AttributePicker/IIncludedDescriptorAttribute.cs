/*
 * An included attribute that also exposes its ORM attribute descriptor.
 */
using System.ComponentModel;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IIncludedDescriptorAttribute : IIncludedAttribute, INotifyPropertyChanged
    {
        IAttributeDescriptor AttributeDescriptor { get; }
    }
}
