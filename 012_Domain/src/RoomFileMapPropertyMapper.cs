using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{

    /// <summary>
    /// An <see cref="ItemPropertyMapper{TItem}"/> for the <see cref="RoomFileMap"/> class.
    /// </summary>
    public class RoomFileMapPropertyMapper : ItemPropertyMapper<RoomFileMap>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="RoomFileMapPropertyMapper"/> class.
        /// </summary>
        /// <param name="mapperFactory">The factory for creating child mappers.</param>
        public RoomFileMapPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // The columns from this type's database mapper are grouped under the paths label, and
            // the related mappers below add the properties of each linked item.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_PATHS"));

            AddRelatedMapper(x => x.File, Language.Get("LANG_FILE"));
            AddRelatedMapper(x => x.Room, Language.Get("LANG_ROOM"));
            // The classification is offered as a related item, so its fields appear under the file
            // classification label.
            AddRelatedMapper(x => x.Classification, Language.Get("LANG_FILE_CLASSIFICATION"));
        }
    }
}
