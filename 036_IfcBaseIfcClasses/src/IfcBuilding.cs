/*
 * Exposes a building's reference-height elevation, terrain elevation and postal address on top of
 * the spatial structure element base. The two elevations are nullable doubles in the shared
 * attribute table. The address is a cached reference: LoadValues fills it from a row id, and the
 * getter resolves it through ObjectStore.
 */
using System.Data;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
  public class IfcBuilding : IfcSpatialStructureElement
  {
    IfcPostalAddress refBuildingAddress;

    public IfcLengthMeasure ElevationOfRefHeight
    {
      get => (IfcLengthMeasure)(double?)Attributes["ElevationOfRefHeight"];
      set => SetAttribute("ElevationOfRefHeight", (double?)value);
    }

    public IfcLengthMeasure ElevationOfTerrain
    {
      get => (IfcLengthMeasure)(double?)Attributes["ElevationOfTerrain"];
      set => SetAttribute("ElevationOfTerrain", (double?)value);
    }

    public IfcPostalAddress BuildingAddress
    {
      get => refBuildingAddress is null ? null : ObjectStore.Get<IfcPostalAddress>(refBuildingAddress);
      set
      {
        // The store is updated before the cached field, so if this call throws, the field keeps
        // its previous address.
        ObjectStore.SetInstanceAttribute(this, "BuildingAddress", value);
        refBuildingAddress = value;
      }
    }

    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);

      var refId = row.Field<long?>("BuildingAddress");
      if (refId.HasValue)
        refBuildingAddress = ObjectStore.Get<IfcPostalAddress>((int)refId.Value, false);

    }
  }
}
