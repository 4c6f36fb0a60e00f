/*
 * Module hook that registers its item property mappers with the given factory.
 */
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.Modules
{
    public interface INeedToRegisterItemPropertyMappers
    {
        void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory);
    }
}
