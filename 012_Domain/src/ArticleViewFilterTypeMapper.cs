/*
 * Maps ArticleViewFilterType to the article_view_type table and exposes its mapped columns as
 * properties under the view filter label.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class ArticleViewFilterTypeMapper : DbItemMapper<ArticleViewFilterType>
    {
        public ArticleViewFilterTypeMapper() : base("article_view_type")
        {
            // The name is stored in the required type column and labelled by LANG_NAME.
            Value("type").BindTo(x => x.Name)
                .WithLabelConstant("LANG_NAME")
                .NotNullable()
                .WithAttributeType(new AttributeType(default(AttributeStorageType), AttributeDataType.Reference));
        }
    }

    public class ArticleViewFilterTypePropertyMapper : ItemPropertyMapper<ArticleViewFilterType>
    {
        public ArticleViewFilterTypePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // Takes every property from the database mapper, passing the text Language returns for
            // LANG_VIEW_FILTER.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_VIEW_FILTER"));
        }
    }
}
