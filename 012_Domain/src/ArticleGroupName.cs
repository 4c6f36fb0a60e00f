/*
 * A named position in the article functional structure, mapped to article_func_structure_name.
 * Position is numeric, and both columns are required and carry display labels.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class ArticleGroupName : DbParametricItem
	{
		public int Position { get; set; }
		public string Name { get; set; }
	}

	public class ArticleGroupNameMapper : DbItemMapper<ArticleGroupName>
	{
		public ArticleGroupNameMapper() : base("article_func_structure_name")
		{
			Value("no")
				.BindTo(x => x.Position)
				.WithAttributeType(AttributeDataType.Number)
				.NotNullable()
				.WithLabelConstant("LANG_POSITION");

			Value("name")
				.BindTo(x => x.Name)
				.NotNullable()
				.WithLabelConstant("LANG_NAME");
		}
	}
}
