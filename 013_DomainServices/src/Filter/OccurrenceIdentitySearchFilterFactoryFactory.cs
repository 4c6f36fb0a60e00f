/*
 * Builds the filter factory that limits occurrences to one id: it looks up the mapped Id property
 * of Occurrence and wraps a single integer-property condition for that id in a
 * CompositeDbFilterFactory. Each call builds a new factory from the mapper factory given to the
 * constructor.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Property;

namespace Domain.Services.Filter
{
  internal class OccurrenceIdentitySearchFilterFactoryFactory : IOccurrenceIdentitySearchFilterFactoryFactory, IIdentitySearchFilterFactory
  {
    private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
    
    public OccurrenceIdentitySearchFilterFactoryFactory (IItemPropertyMapperFactory itemPropertyMapperFactory)
    {
      this.itemPropertyMapperFactory = itemPropertyMapperFactory;
    }

    public IFilterFactory GetFilterFactoryFor (int occurrenceId)
    {
      var idProperty = itemPropertyMapperFactory.Get<Occurrence>().GetProperty<int> (occurrence => occurrence.Id);
      var factory = new FilterFactoryBuilder();
      return new CompositeDbFilterFactory (
        new List<IFilterFactory>
        {
          factory.CreateDbFilterFactoryForIntProperty<Occurrence> (idProperty, occurrenceId)
        },
        false);
    }
  }
}
