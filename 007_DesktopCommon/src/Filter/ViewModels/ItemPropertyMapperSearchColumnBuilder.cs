/*
 * Gives the attributes offered in the search editor for one mapper. Every column is gathered
 * recursively, and any with an image data type, an image control, or no label and no long label is
 * dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Filter.ViewModels
{
    public class ItemPropertyMapperSearchColumnBuilder
    {
        private readonly IItemPropertyMapper mapper;

        public ItemPropertyMapperSearchColumnBuilder(IItemPropertyMapper mapper)
        {
            this.mapper = mapper;
        }

        public IEnumerable<IAttributeDescriptor> GetAllAttributeDescriptorsForSearchEditor()
        {
            // ToList materializes the filtered sequence once, so callers iterate a fixed list
            // rather than re-running the recursive scan.
            return new ItemPropertyMapperAttributeDescriptorBuilder(mapper).GetAllAvailableColumnsRecursive(true)
                                                                            .Where(def => def.Attribute.AttributeType.DataType != AttributeDataType.Image && 
                                                                                          def.Attribute.ControlType != Infrastructure.Property.Model.ControlType.Image && 
                                                                                          (!string.IsNullOrEmpty(def.Attribute.Label) || !string.IsNullOrEmpty(def.Attribute.LongLabel)))
                                                                            .ToList();
        }
    }
}
