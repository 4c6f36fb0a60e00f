/*
 * Sub-article builder whose queries read from article_subs under the alias article_sub_article.
 * HierarchicalSubViewModelFactory's sort-string attribute refers to the table by that alias.
 */
namespace Desktop.Articles.ViewModels.Rows
{
    using Domain;

    using Infrastructure.Data;
    using Infrastructure.ORM;

    public class HierarchicalSubArticleBuilder : DbItemBuilder<SubArticle>
    {
        public HierarchicalSubArticleBuilder(
            IDbItemMapper<SubArticle> dbItemMapper,
            ISqlExecuter sqlExecuter)
            : base(dbItemMapper, sqlExecuter)
        {
            this.FromPart = " FROM article_subs article_sub_article";
        }
    }
}
