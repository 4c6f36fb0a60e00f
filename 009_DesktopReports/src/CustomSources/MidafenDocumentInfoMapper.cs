/*
 * Maps the view tdb_document_export_view onto MidafenDocumentInfo. Each column is declared
 * read-only, with a localized label and an attribute type that reports use to build columns. The
 * updated_by key is joined to a GaltenixUser, so that user's columns are reachable through the
 * UpdatedBy relation.
 */
using System;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.SearchColumns;
using Languages;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    internal class MidafenDocumentInfoMapper : DbItemMapper<MidafenDocumentInfo>
        {
        public MidafenDocumentInfoMapper() : base("tdb_document_export_view")
        {
        // number and file_path pass an explicit AttributeType with Single storage, while the other
        // string columns use the overload that takes only the data type.
        this.Value("number")
        .WithLabelConstant("LANG_NUMBER")
        .AsReadOnly()
        .WithAttributeType(new AttributeType(AttributeStorageType.Single,
        AttributeDataType.String));
        this.Value("name")
        .WithLabelConstant("LANG_NAME")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        this.Value("description")
        .WithLabelConstant("LANG_DESCRIPTION")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        this.Value("contract_no")
        .WithLabelConstant("LANG_CONTRACT_NUMBER")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        this.Value("responsibility")
        .WithLabelConstant("LANG_RESPONSIBILITY")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        this.Value("status")
        .WithLabelConstant("LANG_STATUS")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        this.Value("document_name")
        .WithLabelConstant("LANG_FILE_NAME")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        // size is typed Integer, so it is treated as a number rather than text.
        this.Value("size")
        .WithLabelConstant("LANG_SIZE")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.Integer);
        // updated_by is a string key resolved to a GaltenixUser, so the user's own columns become
        // reachable through UpdatedBy.
        this.BelongsTo<GaltenixUser>("updated_by")
        .ForeignKeyType(new AttributeType(AttributeDataType.String))
        .BindTo(x => x.UpdatedBy)
        .AsReadOnly();
        // updated is typed DateTime, so values are read as dates.
        this.Value("updated")
        .WithLabelConstant("LANG_UPDATED")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.DateTime);
        // The label is built once, when the mapper is constructed, by joining the two translated
        // strings with a space. Language.Get is not called again later.
        this.Value("document_contract_no")
        .WithLabel($"{Language.Get("LANG_DOCUMENT")} {Language.Get("LANG_CONTRACT_NUMBER")}")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        this.Value("tdb_file_folder_path")
        .WithLabelConstant("LANG_FILE_CLASSIFICATION_PATH")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        this.Value("file_path")
        .WithLabelConstant("LANG_FILE_PATH")
        .AsReadOnly()
        .WithAttributeType(new AttributeType(AttributeStorageType.Single,
        AttributeDataType.String));
        // project_id is typed String here, even though it is an id column.
        this.Value("project_id")
        .WithLabelConstant("LANG_PROJECT_ID")
        .AsReadOnly()
        .WithAttributeType(AttributeDataType.String);
        }
        }
    }
}
