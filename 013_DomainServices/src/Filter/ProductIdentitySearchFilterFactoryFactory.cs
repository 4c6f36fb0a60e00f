/*
 * Builds a filter factory limiting products to one id: the mapped Id property of Product becomes a
 * single integer-property condition, wrapped in a CompositeDbFilterFactory built fresh on every
 * call.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Property;

namespace Domain.Services.Filter
{
  internal class ProductIdentitySearchFilterFactoryFactory
  {
    private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

    public ProductIdentitySearchFilterFactoryFactory (IItemPropertyMapperFactory itemPropertyMapperFactory)
    {
      this.itemPropertyMapperFactory = itemPropertyMapperFactory;
    }

    public IFilterFactory CreateFilterFactory (int productId)
    {
      var idProperty = itemPropertyMapperFactory.Get<Product>().GetProperty (product => product.Id);
      var factory = new FilterFactoryBuilder();
      return new CompositeDbFilterFactory (
        new List<IFilterFactory>
        {
          factory.CreateDbFilterFactoryForIntProperty<Product> (idProperty, productId)
        },
        false);
    }
  }
}
