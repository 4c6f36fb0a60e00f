/*
 * Maps RoomGroupRdsViewFilterElement to the rfp_zone_view table, with each column required.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomGroupRdsViewFilterElementMapper : DbItemMapper<RoomGroupRdsViewFilterElement>
    {
        public RoomGroupRdsViewFilterElementMapper() : base("rfp_zone_view")
        {
            // As in the other element mappers, FilterName is stored in the type column as a
            // Reference with the default storage type.
            Value("type").BindTo(x => x.FilterName)
                .NotNullable()
                .WithAttributeType(new AttributeType(default(AttributeStorageType), AttributeDataType.Reference));
            Value("flag_no").BindTo(x => x.FlagNumber).NotNullable();
            Value("group_no").BindTo(x => x.GroupNumber).NotNullable();
            Value("group_element_no").BindTo(x => x.GroupElementNumber).NotNullable();
        }
    }
}
