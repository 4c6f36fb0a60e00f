/*
 * A search fixed to one product id, applicable only to Product and created with
 * modifiedDuringLoading false; Product is its only optional entity type and the only type it
 * returns a filter for.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
  public class ProductIdentitySearch : SearchBase
  {
    private readonly int productId;

    public ProductIdentitySearch (
      int id,
      FilterDefinition filterDefinition,
      IFilterFactory filterFactory,
      ISearchFactory searchFactory,
      int productId)
      : base (id, typeof (Product), filterDefinition, filterFactory, searchFactory, false)
    {
      this.productId = productId;
    }

    public override IEnumerable<EntityTypeWithName> OptionalEntityTypes => new List<EntityTypeWithName> { new EntityTypeWithName (typeof (Product), string.Empty) };

    public override ISearch Copy (IUserInfo user)
    {
      var filterDefinitionCopy = CopyFilterDefinition (user);
      // The copy gets a copied filter definition and the same product id, but not this instance's
      // filter factory.
      return SearchFactory.CreateIdentitySearch (typeof (Product), filterDefinitionCopy, productId);
    }

    public override DbFilter GetFilterFor (Type entityType)
    {
      if (entityType != typeof (Product))
        return null;

      return FilterFactory.GetFilterFor (typeof (Product));
    }
  }
}
