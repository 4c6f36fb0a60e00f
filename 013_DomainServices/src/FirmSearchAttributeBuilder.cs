/*
 * Search attribute builder for firms; all behaviour is inherited, with only the property mapper
 * factory passed on.
 */
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services
{
	public class FirmSearchAttributeBuilder : SearchAttributeBuilderBase<Firm>
	{
		public FirmSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
			: base(itemPropertyMapperFactory)
		{
		}
	}
}
