using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{

    /// <summary>
    /// An <see cref="ItemPropertyMapper{TItem}"/> for the <see cref="RoomTemplateFileMap"/> class.
    /// </summary>
    public class RoomTemplateFileMapPropertyMapper : ItemPropertyMapper<RoomTemplateFileMap>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="RoomTemplateFileMapPropertyMapper"/> class.
        /// </summary>
        /// <param name="mapperFactory">The factory for creating child mappers.</param>
        public RoomTemplateFileMapPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // The columns from this type's database mapper are grouped under the paths label, and
            // the related mappers below add the properties of each linked item.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_PATHS"));

            AddRelatedMapper(x => x.File, Language.Get("LANG_FILE"));
            // The room template is labelled with the standard room text, so users see it under
            // that name.
            AddRelatedMapper(x => x.RoomTemplate, Language.Get("LANG_STANDARD_ROOM"));
            AddRelatedMapper(x => x.Classification, Language.Get("LANG_FILE_CLASSIFICATION"));
        }
    }
}
