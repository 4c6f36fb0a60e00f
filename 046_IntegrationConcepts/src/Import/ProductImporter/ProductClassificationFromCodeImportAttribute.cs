/*
 * Specialises the generic code-based classification import attribute for products, passing the
 * classification type, property mapper and SQL executer unchanged to the base class.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.Concepts.Import.ProductImporter
{
	internal class ProductClassificationFromCodeImportAttribute : ImportClassificationFromCodeImportAttribute<Product>
	{
		public ProductClassificationFromCodeImportAttribute(ClassificationType classificationType, IItemPropertyMapper<Product> propertyMapper, ISqlExecuter sqlExecuter)
			: base(classificationType, propertyMapper, sqlExecuter)
		{
		}
	}
}
