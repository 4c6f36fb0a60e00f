/*
 * Registers FakeAggregatePropertyMapper with the item property mapper factory through
 * AddIfNotExists, passing a delegate that builds the mapper with that same factory instance.
 */
using Infrastructure.Modules;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.Concepts.AggregateOccurrence
{
    public class ItemPropertyMapperRegistrator : INeedToRegisterItemPropertyMappers
    {
        public void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            itemPropertyMapperFactory.AddIfNotExists(() => new FakeAggregatePropertyMapper(itemPropertyMapperFactory));
        }
    }
}
