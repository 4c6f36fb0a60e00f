/*
 * Shared mapping for every image relation: serial id, upload time, uploader, note and position.
 * Derived mappers pass their relation name and add their own owner column. Upload time is
 * read-only and returned on insert; the uploader link is read-only with an integer-stored username
 * key.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public abstract class ImageMapperBase<TImageEntity> : DbItemMapper<TImageEntity>
        where TImageEntity : Image, new()
    {
        protected ImageMapperBase(string relationName)
            : base(relationName)
        {
            SerialId("id").BindTo(x => x.Id);
            Value("time").BindTo(x => x.Created).WithLabelConstant("LANG_UPLOADED").AsReadOnly().AsReturning();
            BelongsTo<GaltenixUser>("username").BindAlwaysTo(x => x.CreatedBy)
                .ForeignKeyType(AttributeStorageType.Integer)
                .AsReadOnly();
            Value("note").BindTo(x => x.Note).WithLabelConstant("LANG_NOTE");
            Value("position").BindTo(x => x.Position).WithLabelConstant("LANG_POSITION");
        }
    }
}
