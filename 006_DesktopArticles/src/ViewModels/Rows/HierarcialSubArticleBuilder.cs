/*
 * A sub-article query builder whose FROM clause reads article_subs under the alias
 * article_sub_article, which the factory's sort-string column refers to.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Desktop.Articles.ViewModels.Rows
{
    public class HierarcialSubArticleBuilder : DbItemMapperBuilderBase<SubArticle>
    {
        public HierarcialSubArticleBuilder(IDbItemMapper<SubArticle> dbItemMapper, ISqlExecuter sqlExecuter) : base(dbItemMapper, sqlExecuter)
        {
            this.FromPart = " FROM article_subs article_sub_article";
        }
    }
}
