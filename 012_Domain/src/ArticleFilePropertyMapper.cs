/*
 * Property mapper for article files that adds nothing to the base file mapper.
 */
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
	public class ArticleFilePropertyMapper : FilePropertyMapper<ArticleFile>
	{
		public ArticleFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
		{
		}
	}
}
