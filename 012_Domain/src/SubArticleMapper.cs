/*
 * Maps a sub-article table, named by the caller, to SubArticle or a subtype. Two int foreign keys
 * point to Article: parent_id to Parent and sub_id to Sub. A third points to its category. Two
 * non-null columns, quantity and quantity_calculate, get translated labels.
 */
using Domain.Filter;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;
using Lang = Torvoza.Galtenix.Language.Language;


namespace Domain
{
    public class SubArticleMapper<T> : DbItemMapper<T> where T : SubArticle, new()
    {
        public SubArticleMapper(string tableName) : base(tableName)
        {
            // The mapping is set up right after the base constructor has received the table name,
            // so every instance is fully mapped once it exists.
            SetupMapping();
        }

        private void SetupMapping()
        {
            BelongsTo<Article>("parent_id").BindTo(x => x.Parent).ForeignKeyType(AttributeType.Int());
            BelongsTo<Article>("sub_id").BindTo(x => x.Sub).ForeignKeyType(AttributeType.Int());
            BelongsTo<SubArticleCategory>("category_id").BindTo(x => x.Category).ForeignKeyType(AttributeType.Int());

            Value("quantity").BindTo(x => x.Quantity).WithLabel(Lang.GetLang("LANG_QUANTITY")).NotNullable();
            Value("quantity_calculate").BindTo(x => x.CalculateQuantity).WithLabel(Lang.GetLang("LANG_QUANTITY_CALCULATE")).NotNullable();
        }
    }
}
