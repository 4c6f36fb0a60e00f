/*
 * Exposes every attribute of the status database mapper as a property under the status group, and
 * adds nothing else.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class ExistingEquipmentStatusPropertyMapper : ItemPropertyMapper<ExistingEquipmentStatus>
	{
		public ExistingEquipmentStatusPropertyMapper(IItemPropertyMapperFactory mapperFactory)
			:base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_STATUS"));
		}
	}
}
