/*
 * A full search applicable to Occurrence, whose only optional entity type is Occurrence with a
 * localized label resolved once in the constructor. GetFilterFor returns a condition only for an
 * offered type: a complex filter is handed out whole for the applicable entity, otherwise the
 * Occurrence condition is collected and combined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
  public class OccurrenceSearch : SearchBase
  {
    public OccurrenceSearch (int id, FilterDefinition filterDefinition, IFilterFactory filterFactory, ISearchFactory searchFactory, bool modifiedDuringLoading = false)
      : base (id, typeof (Occurrence), filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
    {
      OptionalEntityTypes = new List<EntityTypeWithName> { new EntityTypeWithName (typeof (Occurrence), Language.GetLang ("LANG_MORE_OPTIONS")) };
    }

    public override IEnumerable<EntityTypeWithName> OptionalEntityTypes { get; }

    public override ISearch Copy (IUserInfo user)
    {
      var filterDefinitionCopy = CopyFilterDefinition (user);
      var filterFactoryCopy = FilterFactory.Copy();
      return SearchFactory.CreateSearch (ApplicableToEntity, filterDefinitionCopy, filterFactoryCopy, ModifiedDuringLoading);
    }

    public override DbFilter GetFilterFor (Type entityType)
    {
      // Any type not offered as an optional entity type gets no filter.
      if (!OptionalEntityTypes.Select (et => et.EntityType).Contains (entityType))
        return null;

      if (FilterFactory.IsComplexFilter)
      {
        if (ApplicableToEntity != entityType)
          return null;
        return FilterFactory.GetFilterFor (entityType);
      }
      // Holds the DbFilter for Occurrence, or null when the factory yields none.
      var occurrenceFilterFactory = FilterFactory.GetFilterFor(typeof (Occurrence));

      var filtersTemp = new List<DbFilter>();
      if (entityType == typeof (Occurrence) && occurrenceFilterFactory != null)
        filtersTemp.Add (occurrenceFilterFactory);

      if (filtersTemp.Empty())
        return null;

      var filter = filtersTemp.First();
      if (filtersTemp.Count == 1)
        return filter;

      // Further filters would be folded left with And: f0, f1, f2 give f0.And(f1).And(f2).
      for (var i = 1; i < filtersTemp.Count; i++)
        filter = filter.And (filtersTemp[i]);

      return filter;
    }
  }
}
