/*
 * A quick search with no fixed entity type that lists Article, Occurrence, Product and System as
 * optional entity types, each with an empty name, and cannot be opened in the editor. GetFilterFor
 * passes any entity type straight to the filter factory without checking it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
  public class OccurrenceQuickSearch : SearchBase, IQuickSearch
  {
    public OccurrenceQuickSearch (int id, FilterDefinition filterDefinition, IFilterFactory filterFactory, ISearchFactory searchFactory, bool modifiedDuringLoading = false)
      : base (id, null, filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
    {
    }

    public override IEnumerable<EntityTypeWithName> OptionalEntityTypes => new List<Type> { typeof (Article), typeof (Occurrence), typeof (Product), typeof (System) }.Select (t => new EntityTypeWithName (t, string.Empty));

    public override bool CanViewInEditor()
    {
      return false;
    }

    /// <summary>
    /// FilterFactory must be a CompositeDbFilterFactory or the cast throws; only plain
    /// DbFilterFactory sub-factories for Occurrence are kept, and all other conditions are dropped.
    /// </summary>
    public IFilterFactory ConvertFromQuickSearch()
    {
      return new CompositeDbFilterFactory (
        ((CompositeDbFilterFactory) FilterFactory).SubFactories.Where (sf => sf is DbFilterFactory && ((DbFilterFactory) sf).EntityType == typeof (Occurrence)).ToList(),
        false);
    }

    public override ISearch Copy (IUserInfo user)
    {
      var filterDefinitionCopy = CopyFilterDefinition (user);
      var filterFactoryCopy = FilterFactory.Copy ();
      // Both the definition and the filter factory are copied, and the ModifiedDuringLoading flag
      // carries over to the new Occurrence quick search.
      return SearchFactory.CreateQuickSearch (typeof (Occurrence), filterDefinitionCopy, filterFactoryCopy, ModifiedDuringLoading);
    }

    public override DbFilter GetFilterFor (Type entityType)
    {
      return FilterFactory.GetFilterFor (entityType);
    }
  }
}
