/*
 * A quick search with no fixed entity type whose only optional entity type is Product; the
 * localized label is resolved again on every read because the list is rebuilt each time. It cannot
 * be opened in the editor, and GetFilterFor forwards any type unchecked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
  public class ProductQuickSearch : SearchBase, IQuickSearch
  {
    public ProductQuickSearch (int id, FilterDefinition filterDefinition, IFilterFactory filterFactory, ISearchFactory searchFactory, bool modifiedDuringLoading = false)
      : base (id, null, filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
    {
    }

    public override IEnumerable<EntityTypeWithName> OptionalEntityTypes => new List<EntityTypeWithName> { new EntityTypeWithName (typeof (Product), Language.GetLang ("LANG_MORE_OPTIONS"))};

    public override bool CanViewInEditor()
    {
      return false;
    }

    /// <summary>
    /// The cast throws unless FilterFactory is a CompositeDbFilterFactory; only DbFilterFactory
    /// sub-factories for Product are kept.
    /// </summary>
    public IFilterFactory ConvertFromQuickSearch()
    {
      return new CompositeDbFilterFactory (
        ((CompositeDbFilterFactory) FilterFactory).SubFactories.Where (sf => sf is DbFilterFactory && ((DbFilterFactory) sf).EntityType == typeof (Product)).ToList(),
        false);
    }

    public override ISearch Copy (IUserInfo user)
    {
      var filterDefinitionCopy = CopyFilterDefinition (user);
      var filterFactoryCopy = FilterFactory.Copy ();
      // The copy takes copies of the definition and filter factory and keeps
      // ModifiedDuringLoading.
      return SearchFactory.CreateQuickSearch (typeof (Product), filterDefinitionCopy, filterFactoryCopy, ModifiedDuringLoading);
    }

    public override DbFilter GetFilterFor (Type entityType)
    {
      return FilterFactory.GetFilterFor (entityType);
    }
  }
}
