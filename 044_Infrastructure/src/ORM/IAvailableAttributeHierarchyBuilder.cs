/*
 * Gives the available attributes as a tree of group descriptors, as a flat list, or as one
 * descriptor found by id.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    public interface IAvailableAttributeHierarchyBuilder
    {
        IEnumerable<IGroupDescriptor> GetAvailableAttributes();

        IEnumerable<IAttributeDescriptor> GetAvailableAttributesAsFlatList();

        IAttributeDescriptor GetAttributeDescriptor(string id);
    }
}
