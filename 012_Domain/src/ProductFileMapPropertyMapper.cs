/*
 * Registers what a user can pick from a product file link. All db-mapper columns go under the
 * paths label, and the file, product and classification properties are nested under their own
 * labels.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class ProductFileMapPropertyMapper : ItemPropertyMapper<ProductFileMap>
    {
        public ProductFileMapPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddAllPropertiesFromDbMapper(Language.Get("LANG_PATHS"));

            this.AddRelatedMapper(x => x.File, Language.Get("LANG_FILE"));
            this.AddRelatedMapper(x => x.Product, Language.Get("LANG_PRODUCT"));
            this.AddRelatedMapper(x => x.Classification, Language.Get("LANG_FILE_CLASSIFICATION"));
        }
    } 
}
