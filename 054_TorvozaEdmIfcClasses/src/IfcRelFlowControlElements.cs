/*
 * Loads a flow-control relationship. The base class reads its columns first, then the control
 * elements aggregate is fetched from ObjectStore and the flow element is kept as an EdmUnknown id.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelFlowControlElements : IfcRelConnects
  {
    private EdmAggregate<IfcDistributionControlElement> aggRelatedControlElements;
    private EdmUnknown refRelatingFlowElement;

    public EdmAggregate<IfcDistributionControlElement> RelatedControlElements
    {
      get { return aggRelatedControlElements == null ? null : ObjectStore.Get<EdmAggregate<IfcDistributionControlElement>>(aggRelatedControlElements); }
    }

    public IfcDistributionFlowElement RelatingFlowElement
    {
      get { return refRelatingFlowElement == null ? null : ObjectStore.Get<IfcDistributionFlowElement>(refRelatingFlowElement); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _aggRelatedControlElements = row.Field<int?>("RelatedControlElements");
      if (_aggRelatedControlElements.HasValue)
        aggRelatedControlElements = ObjectStore.Get<EdmAggregate<IfcDistributionControlElement>>(_aggRelatedControlElements.Value, false);

      // This class keeps no typed object for the flow element: RelatingFlowElement asks
      // ObjectStore.Get for one on each read and returns null only when this column was null.
      int? _refRelatingFlowElement = row.Field<int?>("RelatingFlowElement");
      if (_refRelatingFlowElement.HasValue)
        refRelatingFlowElement = new EdmUnknown(_refRelatingFlowElement.Value);
    }
  }
}
