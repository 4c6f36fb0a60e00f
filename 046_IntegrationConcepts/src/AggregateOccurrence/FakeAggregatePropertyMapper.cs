/*
 * Property mapper for FakeAggregateOccurrence that registers its Article and Room properties as
 * related mappers under the names "Article" and "Room", built through the factory handed to the
 * base class.
 */
namespace Integration.Concepts.AggregateOccurrence
{
    using Domain;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Property.Mapper;

    public sealed class FakeAggregatePropertyMapper : ItemPropertyMapper<FakeAggregateOccurrence>
    {
        public FakeAggregatePropertyMapper(IItemPropertyMapperFactory factory)
	        : base(factory)
        {
            AddRelatedMapper(m => m.Article, $"Article");
            AddRelatedMapper(m => m.Room, $"Room");
        }
    }
}
