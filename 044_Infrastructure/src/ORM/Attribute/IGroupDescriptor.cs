/*
 * Labelled node of an attribute tree that holds attribute descriptors and nested subgroups of the
 * same kind.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.ORM.Attribute
{
    public interface IGroupDescriptor
    {
        string Label { get; }

        IEnumerable<IAttributeDescriptor> AttributeDescriptors { get; }

        IEnumerable<IGroupDescriptor> SubGroups { get; }
    }
}
