/*
 * Loads a space boundary. After the base columns, two enum flags are parsed from text, then the
 * space, the bounding element and the connection geometry references are filled. The space is
 * fetched from ObjectStore during loading and the other two are kept as EdmUnknown ids. Each
 * getter passes its field to ObjectStore.Get and returns null when the column was null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelSpaceBoundary : IfcRelConnects
  {
    private IfcSpace refRelatingSpace;
    private EdmUnknown refRelatedBuildingElement;
    private EdmUnknown refConnectionGeometry;

    public IfcPhysicalOrVirtualEnum PhysicalOrVirtualBoundary { get; private set; }

    public IfcInternalOrExternalEnum InternalOrExternalBoundary { get; private set; }

    public IfcSpace RelatingSpace
    {
      get { return refRelatingSpace == null ? null : ObjectStore.Get<IfcSpace>(refRelatingSpace); }
    }

    public IfcElement RelatedBuildingElement
    {
      get { return refRelatedBuildingElement == null ? null : ObjectStore.Get<IfcElement>(refRelatedBuildingElement); }
    }

    public IfcConnectionGeometry ConnectionGeometry
    {
      get { return refConnectionGeometry == null ? null : ObjectStore.Get<IfcConnectionGeometry>(refConnectionGeometry); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      // Null or empty text leaves PhysicalOrVirtualBoundary at its enum default. Text that names
      // no member makes Enum.Parse throw, and the references below are then never read.
      string _PhysicalOrVirtualBoundary = row.Field<string>("PhysicalOrVirtualBoundary");
      if (!String.IsNullOrEmpty(_PhysicalOrVirtualBoundary))
        PhysicalOrVirtualBoundary = (IfcPhysicalOrVirtualEnum)Enum.Parse(typeof(IfcPhysicalOrVirtualEnum), _PhysicalOrVirtualBoundary);

      // Same rule as above: for example, a null InternalOrExternalBoundary column keeps the zero
      // enum value rather than failing.
      string _InternalOrExternalBoundary = row.Field<string>("InternalOrExternalBoundary");
      if (!String.IsNullOrEmpty(_InternalOrExternalBoundary))
        InternalOrExternalBoundary = (IfcInternalOrExternalEnum)Enum.Parse(typeof(IfcInternalOrExternalEnum), _InternalOrExternalBoundary);

      int? _refRelatingSpace = row.Field<int?>("RelatingSpace");
      if (_refRelatingSpace.HasValue)
        refRelatingSpace = ObjectStore.Get<IfcSpace>(_refRelatingSpace.Value, false);

      int? _refRelatedBuildingElement = row.Field<int?>("RelatedBuildingElement");
      if (_refRelatedBuildingElement.HasValue)
        refRelatedBuildingElement = new EdmUnknown(_refRelatedBuildingElement.Value);

      int? _refConnectionGeometry = row.Field<int?>("ConnectionGeometry");
      if (_refConnectionGeometry.HasValue)
        refConnectionGeometry = new EdmUnknown(_refConnectionGeometry.Value);
    }
  }
}
