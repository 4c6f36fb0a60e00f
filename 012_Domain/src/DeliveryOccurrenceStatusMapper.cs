using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class DeliveryOccurrenceStatusMapper : DbItemMapper<DeliveryOccurrenceStatus>
	{
		public DeliveryOccurrenceStatusMapper() : base("consignation_equipment_status_option")
		{
			// The column is typed as String as it is bound to the string Name.
			Value("status").BindTo(x => x.Name).WithAttributeType(new AttributeType(AttributeStorageType.Default, AttributeDataType.String)).WithLabelConstant("LANG_NAME");
		}
	}
}
