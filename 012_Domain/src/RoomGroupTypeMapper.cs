/*
 * Binds zone_type columns to RoomGroupType properties, giving most of them a localized label
 * constant; the serial id column fills Id.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class RoomGroupTypeMapper : DbItemMapper<RoomGroupType>
    {
        public static readonly string NamePropertyId = "name";

        public RoomGroupTypeMapper()
            : base( "zone_type" )
        {
            SerialId( "id" ).BindTo( x => x.Id ).WithLabelConstant( "LANG_ID" );
            Value( NamePropertyId ).BindTo(x => x.Name).WithLabelConstant( "LANG_NAME" );
            Value( "description" ).BindTo(x => x.Description).WithLabelConstant( "LANG_DESCRIPTION" );
            Value( "classification_type" ).BindTo(x => x.Classification).WithLabelConstant( "LANG_CLASSIFICATION_TYPE" );
            Value( "classification_url" ).BindTo(x => x.ClassificationUrl).WithLabelConstant( "LANG_CLASSIFICATION_URL" );
            // Created and the creator reference are marked read-only, so both come from the
            // database rather than from edits to the item.
            Value( "created" ).BindTo(x => x.Created).WithLabelConstant( "LANG_CREATED" ).AsReadOnly();
            // created_by is stored as an implicit id foreign key and resolved to a GaltenixUser.
            BelongsTo<GaltenixUser>( "created_by" ).ForeignKeyType( AttributeStorageType.ImplicitId ).BindTo( x => x.CreatedBy ).AsReadOnly();
            Value( "enable_areas" ).BindTo(x => x.EnableAreas).WithLabelConstant( "LANG_ENABLE_AREAS" );
        }
    }
}
