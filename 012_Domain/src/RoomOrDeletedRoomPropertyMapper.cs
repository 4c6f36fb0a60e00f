/*
 * Property mapper for RoomOrDeletedRoom that adds nothing of its own. It hands the mapper factory,
 * room settings, user permission and unit preferences straight to GenericRoomPropertyMapper, which
 * does all property setup.
 */
namespace Domain
{
    using Infrastructure.ORM.Property.Mapper;

    public class RoomOrDeletedRoomPropertyMapper : GenericRoomPropertyMapper<RoomOrDeletedRoom>
    {
        public RoomOrDeletedRoomPropertyMapper(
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
