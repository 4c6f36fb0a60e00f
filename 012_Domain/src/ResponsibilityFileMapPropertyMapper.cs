using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{

    /// <summary>
    /// An <see cref="ItemPropertyMapper{TItem}"/> for the <see cref="ResponsibilityFileMap"/> class.
    /// </summary>
    public class ResponsibilityFileMapPropertyMapper : ItemPropertyMapper<ResponsibilityFileMap>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ResponsibilityFileMapPropertyMapper"/> class.
        /// </summary>
        /// <param name="mapperFactory">The factory for creating child mappers.</param>
        public ResponsibilityFileMapPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // The columns from this type's database mapper are grouped under the paths label; the
            // three related mappers below each add the linked item's own properties under their
            // own label.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_PATHS"));

            AddRelatedMapper(x => x.File, Language.Get("LANG_FILE"));
            AddRelatedMapper(x => x.Responsibility, Language.Get("LANG_RESPONSIBILITY"));
            // The classification is offered as a related item, so its fields appear under the file
            // classification label beside those of the file.
            AddRelatedMapper(x => x.Classification, Language.Get("LANG_FILE_CLASSIFICATION"));
        }
    }
}
