/*
 * Keeps a point's coordinate list as a cached aggregate reference. LoadValues picks it up by id
 * from the row, the getter resolves it through ObjectStore, and the setter registers it with the
 * store before caching it.
 */
using System.Data;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
  public class IfcCartesianPoint : IfcPoint, IfcTrimmingSelect, ISelectBoth
  {
    Aggregate<IfcLengthMeasure> aggCoordinates;

    public Aggregate<IfcLengthMeasure> Coordinates
    {
      get => aggCoordinates is null ? null : ObjectStore.Get<Aggregate<IfcLengthMeasure>>(aggCoordinates);
      set
      {
        ObjectStore.SetAggregateAttribute(this, "Coordinates", value);
        aggCoordinates = value;
      }
    }

    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);

      // A null column leaves the aggregate unset, so Coordinates then returns null.
      var aggId = row.Field<long?>("Coordinates");
      if (aggId.HasValue)
         aggCoordinates = ObjectStore.Get<Aggregate<IfcLengthMeasure>>((int)aggId.Value, false);
    }
  }
}
