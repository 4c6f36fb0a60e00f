/*
 * Builds import attributes for occurrences where the article is chosen by classification rather
 * than by article number. The constructor starts from the base attribute map, removes the two
 * article columns and adds four product columns: name, number, supplier name and manufacturer
 * name. GetRegularAttributesToUpdate then appends these product columns as a separate product
 * group after the base groups.
 */
using System.Collections.Generic;
using Domain;
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;
using Languages;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    /// <summary>
    /// This attributes factory use equipment klass instead of ArtikelNr
    /// </summary>
    public class OccurrenceByClassificationImportAttributesFactory : OccurrenceImportAttributesFactory
    {
        public OccurrenceByClassificationImportAttributesFactory(IItemPropertyMapper<Occurrence> propertyMapper,
            IItemCache itemCache, ISqlExecuter sqlExecuter, ImportAttributeUtils utils, IOccurrencePropertyMapperSettings mapperSettings, IItemPropertyMapperAttributeDescriptorBuilder<Occurrence> descriptorBuilder) : base(propertyMapper,
            itemCache, sqlExecuter, utils, mapperSettings, descriptorBuilder)
        {
            // Remove ArtikelNr and ArtikelBeteckning
            ImportAttributeMap.Remove(PropertyMapper.GetProperty(o => o.Article.BimId).StringId);
            ImportAttributeMap.Remove(PropertyMapper.GetProperty(o => o.Article.Number).StringId);

            // This runs after the base constructor, and its entries extend the map that the base
            // constructor built.
            CreateProductImportAttributes();
        }

        public override IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate()
        {
            // The product group is only added when the base result is a List. Any other collection
            // type yields an empty list, which drops the base groups as well.
            if (!(base.GetRegularAttributesToUpdate() is List<ImportAttributesGroup> attributes))
                return new List<ImportAttributesGroup>();

            // AddIfExists fills the row in the order name, number, supplier name, manufacturer
            // name, and the group is added even if the row stays empty.
            IList<ImportAttributesRow> row = new List<ImportAttributesRow>();

            AddIfExists(PropertyMapper.GetProperty(o => o.Product.Name), row);
            AddIfExists(PropertyMapper.GetProperty(o => o.Product.Number), row);
            AddIfExists(PropertyMapper.GetProperty(o => o.Product.Supplier.Name), row);
            AddIfExists(PropertyMapper.GetProperty(o => o.Product.Manufacturer.Name), row);

            var newGroup = new ImportAttributesGroup(Language.GetLang("LANG_PRODUCT"), row);
            attributes.Add(newGroup);
            return attributes;
        }

        /// <summary>
        /// Registers four import attributes, each keyed by its property's StringId. Each one pairs
        /// the relation it belongs to with a name or number property, and none of them validates or
        /// converts values.
        /// </summary>
        private void CreateProductImportAttributes()
        {
            //Product
            var productAttribute = PropertyMapper.GetPropertyForRelation(x => x.Product);

            //Name
            var productNameAttribute = PropertyMapper.GetProperty(x => x.Product.Name);
            // Name and number get only the long label from the descriptor builder, while supplier
            // and manufacturer below also get a short label.
            var productNameImportAttribute = new ImportAttribute(productAttribute, productNameAttribute, new NonValidator(), new NonValueConverter())
            {
                LabelLongFormat = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(productNameAttribute).ExtendedLabelNoGroupContext.ToFormattable()
            };
            ImportAttributeMap.Add(productNameAttribute.StringId, productNameImportAttribute);

            //Number
            var productNumberAttribute = PropertyMapper.GetProperty(x => x.Product.Number);
            var productNumberImportAttribute = new ImportAttribute(productAttribute, productNumberAttribute, new NonValidator(), new NonValueConverter())
            {
                LabelLongFormat = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(productNumberAttribute).ExtendedLabelNoGroupContext.ToFormattable()
            };
            ImportAttributeMap.Add(productNumberAttribute.StringId, productNumberImportAttribute);

            //Supplier
            var supplierAttribute = PropertyMapper.GetPropertyForRelation(x => x.Product.Supplier);
            var supplierNameAttribute = PropertyMapper.GetProperty(x => x.Product.Supplier.Name);
            // The short label puts the localized supplier word before the property label, so the
            // supplier and manufacturer name columns can be told apart.
            var productSupplierImportAttribute = new ImportAttribute(supplierAttribute, supplierNameAttribute, new NonValidator(), new NonValueConverter())
            {
                LabelShortFormat = $"{Language.Get("LANG_SUPPLIER")} {supplierNameAttribute.Label}",
                LabelLongFormat = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(supplierNameAttribute).ExtendedLabelNoGroupContext.ToFormattable()
            };
            ImportAttributeMap.Add(supplierNameAttribute.StringId, productSupplierImportAttribute);

            //Manufacturer
            var manufacturerAttribute = PropertyMapper.GetPropertyForRelation(x => x.Product.Manufacturer);
            var manufacturerNameAttribute = PropertyMapper.GetProperty(x => x.Product.Manufacturer.Name);
            var productManufacturerImportAttribute = new ImportAttribute(manufacturerAttribute, manufacturerNameAttribute, new NonValidator(), new NonValueConverter())
            {
                LabelShortFormat = $"{Language.Get("LANG_MANUFACTURER")} {manufacturerNameAttribute.Label}",
                LabelLongFormat = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(manufacturerNameAttribute).ExtendedLabelNoGroupContext.ToFormattable()
            };
            ImportAttributeMap.Add(manufacturerNameAttribute.StringId, productManufacturerImportAttribute);
        }

    }
}
