/*
 * Property mapper for Room with no setup of its own. The factory, room settings, user permission
 * and unit preferences go unchanged to GenericRoomPropertyMapper, which registers the properties.
 */
namespace Domain
{
    using Infrastructure.ORM.Property.Mapper;

    public class RoomPropertyMapper : GenericRoomPropertyMapper<Room>
    {
        public RoomPropertyMapper(
                    IItemPropertyMapperFactory mapperFactory,
                    IRoomPropertyMapperSettings settings,
                    IUserPermission permission,
                    IUnitPreferences unitPreferenceProvider)
                    : base(
                        mapperFactory,
                        settings,
                        permission,
                        unitPreferenceProvider)
                    {
        }
    }
}
