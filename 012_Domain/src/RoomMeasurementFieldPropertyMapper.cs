/*
 * Exposes every property of the RoomMeasurementField database mapper under the localized
 * measurement fields label and adds nothing else.
 */
namespace Domain
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Property.Mapper;

    using Languages;

    public class RoomMeasurementFieldPropertyMapper : ItemPropertyMapper<RoomMeasurementField>
    {
        public RoomMeasurementFieldPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddAllPropertiesFromDbMapper(Language.Get("LANG_ROOMMEASURMENTFIELDS"));
        }
    }
}
