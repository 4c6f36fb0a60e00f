/*
 * Passes the offered_article tables to FileMapMapperBuilder, with offered_article_id as the entity
 * key that the subquery selects and that sorts first. The alias matches ProductFileMapMapper.
 */
using Infrastructure.Data;
using Infrastructure.ORM;


namespace Domain
{
    public class ProductFileMapMapperBuilder : FileMapMapperBuilder<ProductFileMap>
    {
        public ProductFileMapMapperBuilder(IDbItemMapper<ProductFileMap> mapper, ISqlExecuter executer)
            :base(mapper, executer, "product_file_relations", "offered_article_file", "offered_article_file_classification_map", 
                "offered_article_file_map", "offered_article_id")
        {
        }
    }
}
