/*
 * Declares the ways to turn picker attributes or ORM attribute descriptors into included
 * attributes, singly or in bulk, optionally guided by stored defaults.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IAttributeFactory
    {
        IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttribute> unused);
		IIncludedAttribute CreateFrom(IAttribute included);

        IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttribute> unused, IEnumerable<IAttributeDefault> attributeDefaults);

        IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttributeDescriptor> attributeDescriptors);

        IIncludedAttribute CreateFrom(IAttributeDescriptor attributeDescriptor);

        /// <summary>
        /// Builds a picker attribute rather than an included one, from a descriptor, its default
        /// and a read-only override.
        /// </summary>
        IDescriptorAttribute CreateFrom(IAttributeDescriptor descriptor, IAttributeDefault attributeDefault, IsReadOnlyOverride readonlyValue);
    }
}
