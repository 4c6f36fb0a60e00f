/*
 * Supplies export columns for TItem from two builders. A hierarchy builder lists every attribute
 * available for export, and a single-attribute builder resolves one attribute by string id.
 * GetAllAttributeDescriptors flattens the hierarchy, drops dynamic GUI super columns unless the
 * item's mapper has a loader for them, and drops attributes with neither label nor long label. The
 * serialized-column parsers call GetAttributeDescriptorForColumnId to turn an "s|" definition back
 * into a descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Ninject;

namespace Integration.Office.ExcelExport
{
    public class ItemPropertyMapperExcelColumnBuilder<TItem> : IExcelColumnBuilder where TItem : DbParametricItem, new()
    {
        private readonly IAvailableAttributeHierarchyBuilder allAttributesBuilder;

        /// <summary>
        /// Ninject uses this constructor, which applies the export-specific availability rules; the
        /// next overload lets the caller pass the rules instead.
        /// </summary>
        [Inject]
        public ItemPropertyMapperExcelColumnBuilder(IItemPropertyMapper<TItem> mapper, ItemPropertyMapperAttributeDescriptorBuilder<TItem> singleAttributeBuilder)       
        {
            SingleAttributeBuilder = singleAttributeBuilder;
            allAttributesBuilder = new AvailableAttributeHierarchyBuilder<TItem>(mapper, new ExcelExportAvailableAttributeRuleProvider());
        }

        public ItemPropertyMapperExcelColumnBuilder(IItemPropertyMapper<TItem> mapper, ItemPropertyMapperAttributeDescriptorBuilder<TItem> singleAttributeBuilder, IHierarchyAvailabilityRuleProvider ruleProvider)
        {
            SingleAttributeBuilder = singleAttributeBuilder;
            allAttributesBuilder = new AvailableAttributeHierarchyBuilder<TItem>(mapper, ruleProvider);
        }

        /// <summary>
        /// Takes the attribute hierarchy as the caller built it (with the rules it chose).
        /// </summary>
        public ItemPropertyMapperExcelColumnBuilder(IAvailableAttributeHierarchyBuilder<TItem> allAttributesBuilder, ItemPropertyMapperAttributeDescriptorBuilder<TItem> singleAttributeBuilder)
        {
            SingleAttributeBuilder = singleAttributeBuilder;
            this.allAttributesBuilder = allAttributesBuilder;
        }

        public ItemPropertyMapperAttributeDescriptorBuilder SingleAttributeBuilder { get; }

        public IEnumerable<IAttributeDescriptor> GetAllAttributeDescriptors()
        {
            // Materialized so the super-column filter works on a list; the final label filter is
            // deferred and runs each time the returned sequence is enumerated.
            var descriptors = allAttributesBuilder.GetAvailableAttributesAsFlatList().ToList();

            // Super columns are kept only if one of TItem's custom attribute handler types
            // implements IDynamicGuiAttributesItemLoader; null handler entries are ignored.
            if (!((IDbItemMapper)DbItemMapperManager.GetInstance<TItem>()).GetCustomAttributeHandlerTypes().Any(customHandler => customHandler != null && typeof(IDynamicGuiAttributesItemLoader).IsAssignableFrom(customHandler)))
            {
                // IMPORTANT: remove super columns (FieldDataType.Gui: no value of their own) since they don't have a value getter defined, i.e. they can not be exported.
                descriptors = descriptors.Where(def => !def.Attribute.IsDynGui() || !(def.Attribute.GetDynGuiFieldDefinition().Type == FieldDataType.Gui)).ToList();    
            }

            // filter out hidden columns (columns without display info)
            return descriptors.Where(def => !string.IsNullOrEmpty(def.Attribute.Label) || !string.IsNullOrEmpty(def.Attribute.LongLabel));
        }

        public IEnumerable<ExcelColumnEditorAttribute> GetAllAttributeDescriptorsForEditor()
        {
            // Materialized, so each editor entry wraps a descriptor that passed both filters.
            return GetAllAttributeDescriptors().Select(def => new ExcelColumnEditorAttribute(def)).ToList();
        }

        public IAttributeDescriptor GetAttributeDescriptorForColumnId(string stringId)
        {
            // This lookup does not go through the filters of GetAllAttributeDescriptors.
            return SingleAttributeBuilder.GetAttributeDescriptorByStringId(stringId);
        }
    }
}
