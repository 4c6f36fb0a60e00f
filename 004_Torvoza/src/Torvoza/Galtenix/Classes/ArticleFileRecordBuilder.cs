/*
 * Describes the files attached to articles as FileRecord items read from the article_file table.
 * The base receives the current project, the table name and the document_name column.
 * BuildAttributes returns six attributes, all in the identity group: the serial fileid, name,
 * type, description, size and compressed size.
 */
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class ArticleFileRecordBuilder : DbItemBuilder<FileRecord>
    {
        /// <summary>
        /// Uses the current project instance instead of taking one as a parameter, so a project
        /// must be current before this builder is created.
        /// </summary>
        public ArticleFileRecordBuilder()
          : base(ProjectBase.CurrentInstance, "article_file", "document_name")
        {
        }
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            string lang = Language.Language.GetLang("LANG_IDENTITY");
            List<DbAttributeDefinition> attributeDefinitionList = new List<DbAttributeDefinition>();
            // fileid is the serial key and is flagged as returning, so the database reports the id
            // it generated on insert.
            DbAttributeDefinition attributeDefinition1 = new DbSerialAttributeDefinition("fileid");
            attributeDefinition1.IsReturningAttribute = true;
            ((AttributeDefinition)attributeDefinition1).AttributeGroup = lang;
            attributeDefinitionList.Add(attributeDefinition1);
            DbAttributeDefinition attributeDefinition2 = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_NAME"), "document_name", false, false, new AttributeType(AttributeDataType.String));
            ((AttributeDefinition)attributeDefinition2).AttributeGroup = lang;
            attributeDefinitionList.Add(attributeDefinition2);
            DbAttributeDefinition attributeDefinition3 = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_TYPE"), "document_type", false, false, new AttributeType(AttributeDataType.String));
            ((AttributeDefinition)attributeDefinition3).AttributeGroup = lang;
            attributeDefinitionList.Add(attributeDefinition3);
            DbAttributeDefinition attributeDefinition4 = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_DESCRIPTION"), "description", false, false, new AttributeType(AttributeDataType.String));
            ((AttributeDefinition)attributeDefinition4).AttributeGroup = lang;
            attributeDefinitionList.Add(attributeDefinition4);
            // Size and compressed size use the Long data type.
            DbAttributeDefinition attributeDefinition5 = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_SIZE"), "size", false, false, new AttributeType(AttributeDataType.Long));
            ((AttributeDefinition)attributeDefinition5).AttributeGroup = lang;
            attributeDefinitionList.Add(attributeDefinition5);
            DbAttributeDefinition attributeDefinition6 = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_COMPRESSED_SIZE"), "compressed_size", false, false, new AttributeType(AttributeDataType.Long));
            ((AttributeDefinition)attributeDefinition6).AttributeGroup = lang;
            attributeDefinitionList.Add(attributeDefinition6);
            return attributeDefinitionList;
        }
    }
}
