/*
 * Publishes the database-mapped properties of ClassificationType to the mapper factory under the
 * localized classification-type label.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class ClassificationTypePropertyMapper : ItemPropertyMapper<ClassificationType>
    {
        public ClassificationTypePropertyMapper(IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_CLASSIFICATION_TYPE"));
        }
    }
}
