/*
 * Maps the nkkn_group table to a type that carries only its code. The property mapper lists the
 * table's columns as properties under the LANG_NKKN label.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class NkknGroup : DbParametricItem
    {
        public string Code { get; set; }

        /// <summary>
        /// Identity is the code string, not a numeric id.
        /// </summary>
        protected override object ObjectId => Code;
    }

    public class NkknGroupMapper : DbItemMapper<NkknGroup>
    {
        public NkknGroupMapper() : base("nkkn_group")
        {
            Value("code").WithLabelConstant("LANG_CODE").BindTo(x=>x.Code).WithAttributeType(new AttributeType(AttributeStorageType.Standard, AttributeDataType.Char)).NotNullable();
            // The reference, name and description columns have no BindTo. They are declared as
            // text attributes of the table but are not stored on NkknGroup.
            Value("reference").WithLabelConstant("LANG_REFERENCE").WithAttributeType(AttributeDataType.Text);
            Value("name").WithLabelConstant("LANG_NAME").WithAttributeType(AttributeDataType.Text);
            Value("description").WithLabelConstant("LANG_DESCRIPTION").WithAttributeType(AttributeDataType.Text);
        }

    }

    public class NkknGroupPropertyMapper : ItemPropertyMapper<NkknGroup>
    {
        public NkknGroupPropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_NKKN"));
        }
    }
}
