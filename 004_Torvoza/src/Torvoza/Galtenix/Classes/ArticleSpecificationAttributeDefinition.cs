/*
 * Maps one specification field of an article to a row in article_data. The four numbers flag,
 * group, element and field identify the field and are joined into its id, e.g. "1", "2", "3", "4"
 * give "dyn_article_1234". The row is found through a join in FromPart and written through the key
 * definitions.
 */
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Units;
using Torvoza.Galtenix.ORM;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class ArticleSpecificationAttributeDefinition : DbDynamicAttributeDefinition
    {
        public ArticleSpecificationAttributeDefinition(string name, string fieldValueType, string flagNo,
            string groupNo, string groupElementNo, string fieldNo, object dataEnum, object guiNum,
            bool isReadOnly, UnitTypes unitType)
          : base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo,
                string.Format("dyn_article_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo),
                dataEnum, guiNum, "article_data", isReadOnly, unitType)
        {
            // The join alias is the definition's StringId, and its named parameters carry the same
            // prefix, e.g. :dyn_article_1234_flag_no. This keeps several specification fields in
            // one query from clashing.
            this.FromPart = string.Format("article_data {0} ON ({0}.flag_no=:{0}_flag_no AND {0}.group_no=:{0}_group_no AND {0}.group_element_no=:{0}_group_element_no AND {0}.field_no=:{0}_field_no AND {0}.article_id=article.article_id)", (object)base.StringId);
        }

        /// <summary>
        /// The key is the article's article_id together with the four fixed field numbers, so each
        /// article has at most one row per field.
        /// </summary>
        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            return new List<DbAttributeDefinition>()
            {
                new DbAttributeKeyDefinition("article_id", true, false, "article_id", new AttributeType(AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("flag_no", true, false, (object)FlagNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("group_no", true, false, (object)GroupNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("group_element_no", true, false, (object)GroupElementNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("field_no", true, false, (object)FieldNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number))
            };
        }
    }
}
