/*
 * Passes the article tables to FileMapMapperBuilder. The alias equals the relation name of
 * ArticleFileMapMapper, and article_id becomes the entity key that the subquery selects and that
 * sorts first.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class ArticleFileMapMapperBuilder : FileMapMapperBuilder<ArticleFileMap>
    {
        public ArticleFileMapMapperBuilder(IDbItemMapper<ArticleFileMap> mapper, ISqlExecuter executer)
            :base(mapper,executer, "article_file_relations", "article_file", "article_file_classification_map", "article_file_map", "article_id")
        {
        }
    }
}
