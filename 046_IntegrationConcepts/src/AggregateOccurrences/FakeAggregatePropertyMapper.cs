/*
 * Registers related mappers for the Article and Room properties of FakeAggregateOccurrence under
 * the names Article and Room, and hands the factory to the base class.
 */
using Infrastructure.ORM.Property.Mapper;
using System.Runtime.CompilerServices;
using Domain;
using Infrastructure.ORM;

namespace Integration.Concepts.AggregateOccurrences
{
    public sealed class FakeAggregatePropertyMapper : ItemPropertyMapper<FakeAggregateOccurrence>
    {
        public FakeAggregatePropertyMapper(IItemPropertyMapperFactory factory)
            : base(factory)
        {
            // The same factory is passed on to the base class.
            AddRelatedMapper(x => x.Article, $"Article");

            AddRelatedMapper(x => x.Room, $"Room");
        }
    }
}
