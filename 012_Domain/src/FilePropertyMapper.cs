/*
 * Builds the list of file properties from the database mapper's attributes, grouped under the
 * localized files caption, then adds the creator and last editor as related mappers and one
 * computed property that lists the file's classifications.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public abstract class FilePropertyMapper<TFile> : ItemPropertyMapper<TFile> where TFile : File, new()
    {
        protected FilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_FILES"));

            AddRelatedMapper(x => x.CreatedBy, Language.Get("LANG_CREATED_BY"));
            AddRelatedMapper(x => x.UpdatedBy, Language.Get("LANG_UPDATED_BY"));

            // The subquery joins each classification linked to the row named by the alias to its
            // tree path and concatenates the paths with a comma and a space, so two
            // classifications with paths A and B give "A, B".
            var attrDef = NewSelectAttribute(FileClassificationsPropertyId,
                                             alias => $@"(SELECT string_agg(tree.full_path, ', ') FROM file_classification_map map LEFT JOIN file_classification_tree_path_helper tree ON (map.classification_id = tree.id) WHERE map.fileid = {alias}.fileid)")
                                  .WithAttributeType(AttributeDataType.None)
                                  .WithLabelConstant("LANG_FILE_CLASSIFICATIONS")
                                  .Build();

            AddProperty(attrDef, Language.Get("LANG_FILES"));
        }

        public static readonly string FileClassificationsPropertyId = "file_classifications";
    }

    public class FilePropertyMapper : FilePropertyMapper<File>
    {
        public FilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
