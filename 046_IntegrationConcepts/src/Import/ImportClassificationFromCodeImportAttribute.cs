/*
 * Base for import attributes whose cells hold classification entry codes. The constructor binds
 * the target attribute to classification entries of one type. It then builds a converter that
 * resolves each code through an ItemLoader keyed by Code. For status classifications, the loader
 * fetches every entry of that type on its first query instead of only the requested codes.
 */
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Data;
using Integration.Concepts.Import.ValueConverters;
using Integration.Concepts.Import.Validators;

namespace Integration.Concepts.Import
{
	abstract internal class ImportClassificationFromCodeImportAttribute<T> : IImportAttribute
		where T : DbParametricItem, new()
	{
		protected ImportClassificationFromCodeImportAttribute(ClassificationType classificationType, IItemPropertyMapper<T> propertyMapper, ISqlExecuter sqlExecuter)
		{
			AttributeDefinition = propertyMapper.GetExtraRelatedPropertyDefinition<T, ClassificationEntry>(classificationType);
			Validator = new NonValidator();
			var mapper = DbItemMapperFactory.Instance.Get<ClassificationEntry>();
			var attributeDefinition = mapper.GetProperty<string>(e => e.Code);
			// The always-applied filter is ANDed into every query the loader makes, so a code that
			// exists only under another classification type is not found.
			var itemLoader = new ItemLoader<ClassificationEntry>(attributeDefinition, DbItemBuilder<ClassificationEntry>.CreateInternal(mapper, sqlExecuter))
				.ApplyAlwaysFilter(DbFilter.For<ClassificationEntry>(w => w.Where(e => e.ClassificationType).IsEqualTo(classificationType)));
			if (classificationType.IsStatus)
				itemLoader.CanEagerLoadAllExisting();
			// The classification type name is passed to the converter alongside the loader that
			// resolves codes.
			Converter = new IdToItemConverter<ClassificationEntry>(attributeDefinition, itemLoader, classificationType.Name);
		}
		public AttributeDefinition AttributeDefinition { get; }
		public IImportValidator Validator { get; protected set; }
		public IImportValueConverter Converter { get; }
		public string LabelShort { get; set; }
		public string LabelLong { get; set; }
		public string StringId { get; set; }
	}
}
