/*
 * A search fixed to one occurrence id, applicable only to Occurrence and created with
 * modifiedDuringLoading false; it offers Occurrence as its only optional entity type and returns a
 * condition only when asked for that type.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Filter
{
  public class OccurrenceIdentitySearch : SearchBase
  {
    private readonly int occurrenceId;

    public OccurrenceIdentitySearch (
      int id,
      FilterDefinition filterDefinition,
      IFilterFactory filterFactory,
      ISearchFactory searchFactory,
      int occurrenceId)
      : base (id, typeof (Occurrence), filterDefinition, filterFactory, searchFactory, false)
    {
      this.occurrenceId = occurrenceId;
    }

    public override IEnumerable<EntityTypeWithName> OptionalEntityTypes => new List<EntityTypeWithName> { new EntityTypeWithName (typeof (Occurrence), string.Empty)};

    public override ISearch Copy (IUserInfo user)
    {
      var filterDefinitionCopy = CopyFilterDefinition (user);
      // The copy takes a copied filter definition and the same occurrence id, but not this
      // instance's filter factory.
      return SearchFactory.CreateIdentitySearch (typeof (Occurrence), filterDefinitionCopy, occurrenceId);
    }

    public override DbFilter GetFilterFor (Type entityType)
    {
      if (entityType != typeof (Occurrence))
        return null;

      return FilterFactory.GetFilterFor (typeof (Occurrence));
    }
  }
}
