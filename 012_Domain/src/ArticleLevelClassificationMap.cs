/*
 * Links an article level to a classification entry of a given type in
 * article_level_classification.
 */
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain
{
	public class ArticleLevelClassificationMap : DbParametricItem
	{
		public ClassificationEntry ClassificationEntry { get; set; }
		public int ClassificationId { get; set; }
		public int ClassificationTypeId { get; set; }
		public int ArticleLevelId { get; set; }
	}

	public class ArticleLevelClassificationMapMapper : DbItemMapper<ArticleLevelClassificationMap>
	{
		public ArticleLevelClassificationMapMapper() : base("article_level_classification")
		{
			// type_id and level_id are read as numbers, and entry_id below is resolved into the
			// related ClassificationEntry.
			Value("type_id").BindTo(x => x.ClassificationTypeId).WithAttributeType(AttributeDataType.Number);
			Value("level_id").BindTo(x => x.ArticleLevelId).WithAttributeType(AttributeDataType.Number);

			this.BelongsTo<ClassificationEntry>("entry_id").BindTo(x => x.ClassificationEntry);
		}
	}
}
