/*
 * Maps RdsViewFilterElement to the rfp_view table with every column required.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RdsViewFilterElementMapper : DbItemMapper<RdsViewFilterElement>
    {
        public RdsViewFilterElementMapper() : base("rfp_view")
        {
            // FilterName is stored in the type column, typed as a Reference with the default
            // storage type.
            Value("type").BindTo(x => x.FilterName)
                .NotNullable()
                .WithAttributeType(new AttributeType(default(AttributeStorageType), AttributeDataType.Reference));
            Value("flag_no").BindTo(x => x.FlagNumber).NotNullable();
            Value("group_no").BindTo(x => x.GroupNumber).NotNullable();
            Value("group_element_no").BindTo(x => x.GroupElementNumber).NotNullable();
        }
    }
}
