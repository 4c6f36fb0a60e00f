/*
 * Maps article_classification rows, each linking an article to a classification entry of a given
 * type, and reads the three id columns as numbers.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
	public class ArticleClassificationMap : DbParametricItem
	{
		public ClassificationEntry ClassificationEntry { get; set; }

		public int ClassificationEntryId { get; set; }
		public int ClassificationTypeId { get; set; }
		public int ArticleId { get; set; }
	}

	public class ArticleClassificationMapMapper : DbItemMapper<ArticleClassificationMap>
	{
		public ArticleClassificationMapMapper() : base("article_classification")
		{
			Value("classification_type_id").BindTo(x => x.ClassificationTypeId).WithAttributeType(AttributeDataType.Number);
			Value("classification_entry_id").BindTo(x => x.ClassificationEntryId).WithAttributeType(AttributeDataType.Number);
			Value("article_id").BindTo(x => x.ArticleId).WithAttributeType(AttributeDataType.Number);

			// The same classification_entry_id column also fills the related ClassificationEntry,
			// so the scalar id and the loaded object come from one column.
			this.BelongsTo<ClassificationEntry>("classification_entry_id").BindTo(x => x.ClassificationEntry);
		}
	}
}
