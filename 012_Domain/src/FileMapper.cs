/*
 * Declares the column bindings that every file kind shares and lets each kind supply its own
 * relation name. The generic constructor maps the serial id, name, type, description, size,
 * compressed size, revision, upload and change times, and the uploading and updating users, giving
 * most columns a label constant and some a data type. The non-generic FileMapper applies these
 * bindings to the relation named file and adds the classification link through
 * file_classification_map, keyed by fileid on the file side and classification_id on the other.
 */
using System.IO;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
// ReSharper disable ExplicitCallerInfoArgument
namespace Domain
{
    public abstract class FileMapper<TFile> : DbItemMapper<TFile> where TFile : File, new()
    {
        /// <summary>
        /// Subclasses pass their own relation name, then add their classification and parent links
        /// in their own constructors after these shared bindings.
        /// </summary>
        protected FileMapper(string relationName) : base(relationName)
        {
            SerialId("fileid").BindTo(x => x.Id);
            Value("document_name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
            Value("document_type").BindTo(x => x.Type).WithLabelConstant("LANG_FILE_TYPE");
            Value("description").BindTo(x => x.Description).WithLabelConstant("LANG_DESCRIPTION");
            Value("size").BindTo(x => x.Size).WithAttributeType(AttributeDataType.Size).WithLabelConstant("LANG_SIZE");
            Value("compressed_size").BindTo(x => x.CompressedSize).WithAttributeType(AttributeDataType.Size).WithLabelConstant("LANG_COMPRESSED_SIZE");
            Value("revision").BindTo(x => x.Revision).WithAttributeType(AttributeDataType.Size).WithLabelConstant("LANG_REVISION");
            Value("uploaded").BindTo(x => x.Created).WithAttributeType(AttributeDataType.DateTime).WithLabelConstant("LANG_UPLOADED");
            BelongsTo<GaltenixUser>("uploaded_by").BindTo(x => x.CreatedBy).ForeignKeyType(AttributeStorageType.None).AsReadOnly();
            Value("updated").BindTo(x => x.Updated).WithAttributeType(AttributeDataType.DateTime).WithLabelConstant("LANG_LAST_CHANGED");
            BelongsTo<GaltenixUser>("updated_by").BindTo(x => x.UpdatedBy).ForeignKeyType(AttributeStorageType.None).AsReadOnly();
        }
    }

    public class FileMapper : FileMapper<File>
    {
        public FileMapper() : base("file")
        {
            HasMany(x => x.Classifications).Through("file_classification_map").ParentKey("fileid").ChildKey("classification_id");
        }
    }
}
