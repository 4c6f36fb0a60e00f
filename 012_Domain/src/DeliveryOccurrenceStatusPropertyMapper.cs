/*
 * Exposes the properties from DeliveryOccurrenceStatus's database mapper under the status label,
 * adding no related mappers.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class DeliveryOccurrenceStatusPropertyMapper : ItemPropertyMapper<DeliveryOccurrenceStatus>
	{
		public DeliveryOccurrenceStatusPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_STATUS"));
		}
	}
}
