/*
 * Adds FakeAggregatePropertyMapper to an item property mapper factory through AddIfNotExists,
 * giving it that same factory.
 */
using Infrastructure.Modules;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.Concepts.AggregateOccurrences
{
    public class ItemPropertyMapperRegistrator : INeedToRegisterItemPropertyMappers
    {
        public void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            // A delegate is passed rather than a mapper, so the mapper is built on demand and
            // receives the factory it is registered in.
            itemPropertyMapperFactory.AddIfNotExists(() => new FakeAggregatePropertyMapper(itemPropertyMapperFactory));
        }
    }
}
