/*
 * Loads a voiding relationship between a building element and the opening cut into it, after the
 * base columns. Both references are kept only as EdmUnknown ids from the row. The getters ask
 * ObjectStore for an IfcElement and an IfcFeatureElementSubtraction on each read and return null
 * when the column was null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelVoidsElement : IfcRelConnects
  {
    private EdmUnknown refRelatingBuildingElement;
    private EdmUnknown refRelatedOpeningElement;
    public IfcElement RelatingBuildingElement
    {
      get { return refRelatingBuildingElement == null ? null : ObjectStore.Get<IfcElement>(refRelatingBuildingElement); }
    }

    public IfcFeatureElementSubtraction RelatedOpeningElement
    {
      get { return refRelatedOpeningElement == null ? null : ObjectStore.Get<IfcFeatureElementSubtraction>(refRelatedOpeningElement); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      int? _refRelatingBuildingElement = row.Field<int?>("RelatingBuildingElement");
      if (_refRelatingBuildingElement.HasValue)
        refRelatingBuildingElement = new EdmUnknown(_refRelatingBuildingElement.Value);

      int? _refRelatedOpeningElement = row.Field<int?>("RelatedOpeningElement");
      if (_refRelatedOpeningElement.HasValue)
        refRelatedOpeningElement = new EdmUnknown(_refRelatedOpeningElement.Value);
    }
  }
}
