/*
 * Maps equipment statuses onto the article_existing_equipment_status table, binding only the name
 * column as a labelled string column attribute.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class ExistingEquipmentStatusMapper : DbItemMapper<ExistingEquipmentStatus>
	{
		public ExistingEquipmentStatusMapper() : base("article_existing_equipment_status")
		{
			Value("name")
				.BindTo(x => x.Name)
				.WithLabelConstant("LANG_NAME")
				.WithAttributeType(new AttributeType(AttributeStorageType.Column, AttributeDataType.String));
		}
	}
}
