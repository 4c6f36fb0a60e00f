/*
 * Builds a property mapper for GaltenixUser that, on construction, adds all properties from the
 * database mapper, passing one localized text.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class GaltenixUserPropertyMapper : ItemPropertyMapper<GaltenixUser>
    {
        public GaltenixUserPropertyMapper( IItemPropertyMapperFactory mapperFactory ) : base( mapperFactory )
        {
            AddAllPropertiesFromDbMapper( Language.Get( "LANG_GENERAL_MARKS" ) );
        }
    }
}
