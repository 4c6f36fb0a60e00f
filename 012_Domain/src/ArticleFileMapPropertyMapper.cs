/*
 * Registers what a user can pick from an article file link. All db-mapper columns go under the
 * paths label, and the file, article and classification properties are nested under their own
 * labels.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class ArticleFileMapPropertyMapper : ItemPropertyMapper<ArticleFileMap>
    {
        public ArticleFileMapPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddAllPropertiesFromDbMapper(Language.Get("LANG_PATHS"));

            this.AddRelatedMapper(x => x.File, Language.Get("LANG_FILE"));
            this.AddRelatedMapper(x => x.Article, Language.Get("LANG_ARTICLE"));
            this.AddRelatedMapper(x => x.Classification, Language.Get("LANG_FILE_CLASSIFICATION"));
        }
    }
}
