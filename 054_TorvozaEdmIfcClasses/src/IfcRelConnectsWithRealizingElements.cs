/*
 * Loads a connection relationship that adds a label and an aggregate of realizing elements on top
 * of what the base class reads from the same row.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelConnectsWithRealizingElements : IfcRelConnectsElements
  {
    private EdmAggregate<IfcElement> aggRealizingElements;

    public IfcLabel ConnectionType { get; private set; }

    public EdmAggregate<IfcElement> RealizingElements
    {
      get { return aggRealizingElements == null ? null : ObjectStore.Get<EdmAggregate<IfcElement>>(aggRealizingElements); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      ConnectionType = (IfcLabel)row.Field<string>("ConnectionType");

      // A null column leaves the aggregate field null, so RealizingElements then returns null
      // rather than an empty aggregate.
      int? _aggRealizingElements = row.Field<int?>("RealizingElements");
      if (_aggRealizingElements.HasValue)
        aggRealizingElements = ObjectStore.Get<EdmAggregate<IfcElement>>(_aggRealizingElements.Value, false);    
    }
  }
}
