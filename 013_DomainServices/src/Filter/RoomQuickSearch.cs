/*
 * A quick search with no fixed entity type that offers Room and Occurrence as optional entity
 * types and cannot be opened in the editor. GetFilterFor forwards any type to the filter factory,
 * while conversion to a regular filter factory keeps only the Room conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
  public class RoomQuickSearch : SearchBase, IQuickSearch
  {
    public RoomQuickSearch (int id, FilterDefinition filterDefinition, IFilterFactory filterFactory, ISearchFactory searchFactory, bool modifiedDuringLoading = false)
      : base (id, null, filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
    {
    }

    /// <summary>
    /// A new list is built on every read, so both labels are looked up through Language each time.
    /// </summary>
    public override IEnumerable<EntityTypeWithName> OptionalEntityTypes => new List<EntityTypeWithName> {
                                                                                                            new EntityTypeWithName (typeof (Room), Language.GetLang ("LANG_MORE_OPTIONS")),
                                                                                                            new EntityTypeWithName (typeof (Occurrence), Language.GetLang ("LANG_HAS_OCCURRENCES_WHERE"))
                                                                                                          };

    public override bool CanViewInEditor()
    {
      return false;
    }

    /// <summary>
    /// The cast throws unless FilterFactory is a CompositeDbFilterFactory; only DbFilterFactory
    /// sub-factories for Room survive, so any Occurrence conditions are dropped.
    /// </summary>
    public IFilterFactory ConvertFromQuickSearch()
    {
      return new CompositeDbFilterFactory (
        ((CompositeDbFilterFactory) FilterFactory).SubFactories.Where (sf => sf is DbFilterFactory && ((DbFilterFactory) sf).EntityType == typeof (Room)).ToList(),
        false);
    }

    public override ISearch Copy (IUserInfo user)
    {
      var filterDefinitionCopy = CopyFilterDefinition (user);
      var filterFactoryCopy = FilterFactory.Copy ();
      // The copy is recreated as a Room quick search with copied definition and filter factory and
      // the same ModifiedDuringLoading flag.
      return SearchFactory.CreateQuickSearch (typeof (Room), filterDefinitionCopy, filterFactoryCopy, ModifiedDuringLoading);
    }

    public override DbFilter GetFilterFor (Type entityType)
    {
      return FilterFactory.GetFilterFor (entityType);
    }
  }
}
