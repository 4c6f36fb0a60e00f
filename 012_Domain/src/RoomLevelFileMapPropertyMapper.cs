using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{

    /// <summary>
    /// An <see cref="ItemPropertyMapper{TItem}"/> for the <see cref="RoomLevelFileMap"/> class.
    /// </summary>
    public class RoomLevelFileMapPropertyMapper : ItemPropertyMapper<RoomLevelFileMap>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="RoomLevelFileMapPropertyMapper"/> class.
        /// </summary>
        /// <param name="mapperFactory">The factory for creating child mappers.</param>
        public RoomLevelFileMapPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // The columns from this type's database mapper are grouped under the paths label, and
            // the related mappers below add the properties of each linked item.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_PATHS"));

            AddRelatedMapper(x => x.File, Language.Get("LANG_FILE"));
            // The room level is labelled with the room function text, so users see it under that
            // name.
            AddRelatedMapper(x => x.RoomLevel, Language.Get("LANG_ROOM_FUNCTION"));
            AddRelatedMapper(x => x.Classification, Language.Get("LANG_FILE_CLASSIFICATION"));
        }
    }
}
