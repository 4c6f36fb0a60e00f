/*
 * Represents a notation as a list of facets, usable where the classification notation select is
 * expected. The list is cached from a row id in LoadValues and resolved through ObjectStore by the
 * getter.
 */
using Ifc.Base;
using System.Data;

namespace Ifc.Base.IfcClasses
{
  public class IfcClassificationNotation : Instance, IfcClassificationNotationSelect, ISelectClass, IInstance
  {
    Aggregate<IfcClassificationNotationFacet> aggNotationFacets;

    public Aggregate<IfcClassificationNotationFacet> NotationFacets
    {
      get => aggNotationFacets is null ? null : ObjectStore.Get<Aggregate<IfcClassificationNotationFacet>>(aggNotationFacets);
      set
      {
        ObjectStore.SetAggregateAttribute(this, "NotationFacets", value);
        aggNotationFacets = value;
      }
    }

    protected override void LoadValues(System.Data.DataRow row)
    {
      // A null column leaves the facet list unset, so NotationFacets returns null.
      var aggId = row.Field<long?>("NotationFacets");
      if (aggId.HasValue)
        aggNotationFacets = ObjectStore.Get<Aggregate<IfcClassificationNotationFacet>>((int)aggId.Value, false);
    }
  }
}
