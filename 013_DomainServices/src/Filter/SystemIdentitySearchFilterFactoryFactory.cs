/*
 * Builds the filter factory for an identity search on System. It looks up the mapped Id property
 * and wraps one integer filter on it in a composite factory with the and-group flag set to false.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Filter
{
    public class SystemIdentitySearchFilterFactoryFactory : ISystemIdentitySearchFilterFactoryFactory, IIdentitySearchFilterFactory
    {
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        public SystemIdentitySearchFilterFactoryFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
        }

        public IFilterFactory GetFilterFactoryFor(int systemId)
        {
            var idProperty = itemPropertyMapperFactory.Get<System>().GetProperty(system => system.Id);
            var builder = new FilterFactoryBuilder();

            // For systemId 42 the result holds a single sub-factory on System.Id with the value
            // 42.
            return new CompositeDbFilterFactory(
                new List<IFilterFactory> {builder.CreateDbFilterFactoryForIntProperty<System>(idProperty, systemId)}, false);
        }
    }
}
