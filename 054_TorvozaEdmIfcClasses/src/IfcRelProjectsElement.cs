/*
 * Loads a projection relationship between an element and the feature added to it, after the base
 * class reads its columns. Both references are kept only as EdmUnknown ids from the row. Each
 * getter asks ObjectStore for the typed object on every read and returns null when its column was
 * null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelProjectsElement : IfcRelConnects
  {
    private EdmUnknown refRelatingElement;
    private EdmUnknown refRelatedFeatureElement;

    public IfcElement RelatingElement
    {
      get { return refRelatingElement == null ? null : ObjectStore.Get<IfcElement>(refRelatingElement); }
    }

    public IfcFeatureElementAddition RelatedFeatureElement
    {
      get { return refRelatedFeatureElement == null ? null : ObjectStore.Get<IfcFeatureElementAddition>(refRelatedFeatureElement); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _refRelatingElement = row.Field<int?>("RelatingElement");
      if (_refRelatingElement.HasValue)
        refRelatingElement = new EdmUnknown(_refRelatingElement.Value);

      int? _refRelatedFeatureElement = row.Field<int?>("RelatedFeatureElement");
      if (_refRelatedFeatureElement.HasValue)
        refRelatedFeatureElement = new EdmUnknown(_refRelatedFeatureElement.Value);
    }
  }
}
