/*
 * Builds the DeliveryOccurrence property list from its own columns, the related individual and
 * status, and the related occurrence only for users with equipment read rights.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class DeliveryOccurrencePropertyMapper : ItemPropertyMapper<DeliveryOccurrence>
	{
		public DeliveryOccurrencePropertyMapper(IItemPropertyMapperFactory mapperFactory, IUserPermission userPermission) : base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
			AddRelatedMapper(x => x.Individual, Language.Get("LANG_INDIVIDUAL"));
			AddRelatedMapper(x => x.Status, Language.Get("LANG_STATUS"));
			// The rights check runs once, at construction; without read rights the occurrence's
			// properties are left out entirely.
			if (userPermission.EquipmentRights.HasReadPermission())
				AddRelatedMapper(x => x.Occurrence, Language.Get("LANG_OCCURRENCE"));
		}
	}
}
