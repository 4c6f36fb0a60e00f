/*
 * Import attribute for a relation column whose cells identify the related item. Each cell is
 * converted by an IdToItemSimpleDbLookupConverter built on the given reader, label and optional
 * filter. Without a custom validator, every converted value is accepted.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using System.Collections.Generic;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;

namespace Integration.Concepts.Import
{
	public sealed class RelationByIdImportAttribute<TRelatedItem> : IImportAttribute, IHasOptionsAttribute
		where TRelatedItem : DbParametricItem, new()
	{
		private readonly IDbItemBuilder<TRelatedItem> reader;
		private readonly DbFilter staticFilter;

		public RelationByIdImportAttribute(DbRelationAttributeDefinition<TRelatedItem> relationToSet,
			IDbItemBuilder<TRelatedItem> reader,
			DbFilter applyFilter = null,
			IImportValidator customValidator = null)
		{
			this.reader = reader;
			staticFilter = applyFilter;
			this.Validator = customValidator ?? new NonValidator();
			this.AttributeDefinition = relationToSet;
			this.StringId = relationToSet.StringId;
			Converter = new IdToItemSimpleDbLookupConverter<TRelatedItem>(reader, AttributeDefinition.Label, applyFilter);
		}

		public AttributeDefinition AttributeDefinition { get; }
		public IImportValidator Validator { get; }
		public IImportValueConverter Converter { get; }
		public string LabelShort => AttributeDefinition.Label;
		public string LabelLong => AttributeDefinition.LabelDescription;
		public string StringId { get; }

		public bool IsFixedSetOfOptions => true;
		public IEnumerable<object> GetOptions(object forItem)
		{
			// Queries again on every call, using the same optional filter as the converter, or
			// DbFilter.Empty when none was given.
			return reader.Filter(this.staticFilter ?? DbFilter.Empty).Get();
		}
	}
}
