/*
 * Loads a layer assignment directly on top of EdmInstance. It reads a name, a description, an
 * identifier and the id of the aggregate of assigned items, which AssignedItems resolves through
 * the object store on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPresentationLayerAssignment : Torvoza.Edm.EdmInstance
  {
    private Torvoza.Edm.EdmAggregate<IfcLayeredItem> aggAssignedItems;
    public IfcLabel Name { get; private set; }
    public IfcText Description { get; private set; }
    public IfcIdentifier Identifier { get; private set; }
    public Torvoza.Edm.EdmAggregate<IfcLayeredItem> AssignedItems 
    {
      get 
      {
        if(aggAssignedItems == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLayeredItem>>(aggAssignedItems);
      } 
    }
    /// <summary>
    /// There is no base call, since this class sits directly on EdmInstance. The styled layer
    /// subclass relies on this method for these four columns.
    /// </summary>
    protected override void LoadValues(System.Data.DataRow row)
    {
      this.Name = row.Field<string>("Name");
      this.Description = row.Field<string>("Description");
      this.Identifier = row.Field<string>("Identifier");
      int? _assignedItems = row.Field<int?>("AssignedItems");
      if (_assignedItems != null)
      {
        this.aggAssignedItems = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLayeredItem>>((int)_assignedItems, false);
      }
    }
  }
}
