/*
 * Chooses an import attribute for an attribute definition. It returns null for definitions that
 * are not AttributeDefinition, are read-only, or are dynamic document fields. Other dynamic fields
 * get a DynamicImportAttribute. The rest get a plain ImportAttribute with the basic validator and
 * no value conversion. When a descriptor builder is present, the long label comes from the
 * descriptor's extended label, falling back to the definition's own label or label format. The
 * generic subclass only adds the IImportAttributeFactory interface.
 */
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using System;
using Integration.Concepts.Import.ValueConverters;
using Integration.Concepts.Import.Validators;
using Infrastructure.ORM.Filter;
using Domain;

namespace Integration.Concepts.Import
{
	public abstract class SimpleImportAttributeDescriptorProvider
	{
		private readonly IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder;

		protected SimpleImportAttributeDescriptorProvider(IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder)
		{
			this.descriptorBuilder = descriptorBuilder;
		}

		public IImportAttribute Get(IAttributeDefinition definition)
		{
			return this.GetBasicImportAttributeFor(definition);
		}

		public IImportAttribute GetBasicImportAttributeFor(IAttributeDefinition attributeDefinition)
		{
			var definition = attributeDefinition as AttributeDefinition;

			if (definition is null || definition.IsReadOnly)
				return null;

			if (definition.IsDynGui())
				return GetDynAttribute(definition);

			// Without a descriptor builder, the attribute keeps whatever labels its constructor
			// gives it.
			var result = new ImportAttribute(definition, new BasicAttributeImportValidator(definition), new NonValueConverter());
			if (this.descriptorBuilder is null)
				return result;
			var descriptor = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(definition);
			// The plain attribute takes a formattable long label, while GetDynAttribute assigns a
			// plain string.
			result.LabelLongFormat = descriptor != null ? descriptor.ExtendedLabelNoGroupContext.ToFormattable() : definition.LabelFormat;
			return result;
		}

		private IImportAttribute GetDynAttribute(AttributeDefinition def)
		{
			// Dynamic document fields are not importable.
			if (def.GetDynGuiFieldDefinition().Type == Infrastructure.FieldDataType.Document)
				return null;
			var result = new DynamicImportAttribute(def);
			if (this.descriptorBuilder is null)
				return result;
			var descriptor = this.descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(def);
			result.LabelLong = descriptor != null ? descriptor.ExtendedLabelNoGroupContext : def.Label;
			return result;
		}
	}

	public class SimpleImportAttributeDescriptorProvider<TDbItem> : SimpleImportAttributeDescriptorProvider, IImportAttributeFactory<TDbItem>
	{
		public SimpleImportAttributeDescriptorProvider(IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder) : base(descriptorBuilder)
		{
		}
	}
}
