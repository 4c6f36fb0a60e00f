/*
 * Maps RdsViewFilterType to rfp_view_type and exposes the mapped columns as properties under the
 * view filter label.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class RdsViewFilterTypeMapper : DbItemMapper<RdsViewFilterType>
    {
        public RdsViewFilterTypeMapper() : base("rfp_view_type")
        {
            // Unlike the two flag columns, the required name column has no label constant.
            Value("type").BindTo(x => x.Name)
                .NotNullable()
                .WithAttributeType(new AttributeType(default(AttributeStorageType), AttributeDataType.Reference));
            // The default_type and user_view columns are not marked as required.
            Value("default_type").BindTo(x => x.DefaultView).WithLabelConstant("LANG_DEFAULT");
            Value("user_view").BindTo(x => x.UserView).WithLabelConstant("LANG_USER_VIEW");
        }
    }

    public class RdsViewFilterTypePropertyMapper : ItemPropertyMapper<RdsViewFilterType>
    {
        public RdsViewFilterTypePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // Takes every property from the database mapper, passing the text Language returns for
            // LANG_VIEW_FILTER.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_VIEW_FILTER"));
        }
    }
}
