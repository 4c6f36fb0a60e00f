/*
 * Declares a row type that links a responsibility string to a classification entry id and a
 * classification type id. Its mapper binds those three properties to columns of the
 * article_responsibility_classification_map table. The mapper declares no serial id.
 */
using System.Data.Common;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class ArticleResponsibilityClassificationMap : DbParametricItem
    {
        public string Responsibility { get; set; }

        public int ClassificationEntryId { get; set; }

        public int ClassificationTypeId { get; set; }
    }

    public class ArticleResponsibilityClassificationMapMapper : DbItemMapper<ArticleResponsibilityClassificationMap>
    {
        public ArticleResponsibilityClassificationMapMapper() : base ("article_responsibility_classification_map")
        {
            // The integer type id and the entry id are both declared Integer.
            Value("classification_type_id").BindTo(x => x.ClassificationTypeId).WithAttributeType(AttributeDataType.Integer);
            Value("classification_entry_id").BindTo(x => x.ClassificationEntryId).WithAttributeType(AttributeDataType.Integer);
            // Responsibility is a string, so it is typed as a standard char attribute rather than
            // an integer like the two id columns.
            Value("responsibility").BindTo(x => x.Responsibility).WithAttributeType(new AttributeType(AttributeStorageType.Standard, AttributeDataType.Char));
        }
    }
}
