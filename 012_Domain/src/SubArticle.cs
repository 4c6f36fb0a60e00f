/*
 * Models one link from a parent article to a sub-article, with a quantity, a flag for calculated
 * quantity and an optional category, and maps both the link and its categories to tables. The
 * link's property mapper exposes the link's own columns, then adds the properties of the related
 * parent article, sub-article and category under their own labels. Read-only state is a plain
 * settable flag that the permission check returns unchanged for any user.
 */
using System.Linq.Expressions;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class SubArticle : DbParametricItem, IPermissionCheck
    {
        public Article Parent { get; set; }

        public Article Sub { get; set; }

        public int Quantity { get; set; }

        public bool CalculateQuantity { get; set; }

        public SubArticleCategory Category { get; set; }

        /// <summary>
        /// Category is optional; this is false when no category is linked.
        /// </summary>
        public bool HasCategory => Category != null;

        /// <summary>
        /// Set by whoever fills the item; nothing here derives it from permissions.
        /// </summary>
        public bool IsReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// This explicit implementation ignores the permission argument and returns the stored
        /// flag.
        /// </summary>
        bool IPermissionCheck.IsReadOnly(IUserPermission permission)
        {
            return IsReadOnly;
        }
    }

    public class SubArticleCategory : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public ArticleLevel ArticleLevel { get; set; }

        public int ArticleLevelId { get; set; }
    }

    public class SubArticleCategoryMapper : DbItemMapper<SubArticleCategory>
    {
        public SubArticleCategoryMapper() : base("article_sub_category")
        {
            SerialId("id").BindTo(s => s.Id);
            Value("name").WithLabelConstant("LANG_SUB_ITEM_CATEGORY_SHORT").BindTo(s => s.Name);
            // The article_level_id column is bound twice: here as the raw int, and in the next
            // line as the ArticleLevel reference.
            Value("article_level_id").BindTo(s => s.ArticleLevelId).WithAttributeType(AttributeDataType.Language);

            BelongsTo<ArticleLevel>("article_level_id").BindAlwaysTo(x => x.ArticleLevel);
        }
    }

    public class SubArticleCategoryPropertyMapper : ItemPropertyMapper<SubArticleCategory> {
        public SubArticleCategoryPropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory) {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_SUB_ITEM_CATEGORY_SHORT"));
        }
    }

    public class SubArticleMapper : DbItemMapper<SubArticle>
    {
        public SubArticleMapper() : base("article_sub_article")
        {
            // Both article references point at the same Article table through parent_id and
            // sub_id; together they are the row's key.
            BelongsTo<Article>("parent_id").BindAlwaysTo(x => x.Parent).ForeignKeyType(new AttributeType(AttributeDataType.Id));
            BelongsTo<Article>("sub_id").BindAlwaysTo(x => x.Sub).ForeignKeyType(new AttributeType(AttributeDataType.Id));
            BelongsTo<SubArticleCategory>("category_id").BindAlwaysTo(x => x.Category).ForeignKeyType(new AttributeType(AttributeDataType.Language));
            // Quantity and the calculate flag may not be null.
            Value("quantity").WithLabelConstant("LANG_QUANTITY").BindTo(x => x.Quantity).NotNullable();
            Value("quantity_calculate").WithLabelConstant("LANG_QUANTITY_CALCULATE").BindTo(x => x.CalculateQuantity).NotNullable();
        }
    }

    public class SubArticlePropertyMapper : ItemPropertyMapper<SubArticle>
	{
		public SubArticlePropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
		{
			// The link's own columns come first under the sub-article label, and the related
			// mappers follow.
			AddAllPropertiesFromDbMapper(Language.Get("LANG_SUB_ARTICLE"));
			AddRelatedMapper<Article>(x => x.Parent, Language.Get("LANG_PARENT_ARTICLE"));
            // The sub-article and category properties are added with
            // WithNeverIncludeGroupPrefix(true), while the parent article's properties are added
            // without it.
            AddRelatedMapper<Article>(x => x.Sub, Language.Get("LANG_SUB_ARTICLE")).WithNeverIncludeGroupPrefix(true);
            AddRelatedMapper<SubArticleCategory>(x => x.Category, Language.Get("LANG_SUB_ITEM_CATEGORY_SHORT")).WithNeverIncludeGroupPrefix(true);
		}
	}
}
