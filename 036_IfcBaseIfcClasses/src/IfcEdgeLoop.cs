/*
 * Holds a loop as an aggregate of oriented edges, cached in a field. The setter fills the field
 * after writing to ObjectStore, and LoadValues fills it from the row's id. Every read goes back
 * through the store.
 */
using System.Data;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcEdgeLoop : IfcLoop {
   Aggregate<IfcOrientedEdge> aggEdgeList;
   public  Aggregate<IfcOrientedEdge> EdgeList {
      get { if (aggEdgeList == null) return null; return ObjectStore.Get<Aggregate<IfcOrientedEdge>>((IInstance)aggEdgeList); }
      set { ObjectStore.SetAggregateAttribute<IfcOrientedEdge>(this, "EdgeList", value); aggEdgeList = value; }
   }


   #region IInstance
   override protected void LoadValues(DataRow row) {
      base.LoadValues(row);
      long? longValue;
      // A DBNull column leaves the cached aggregate unchanged; otherwise the id is narrowed to
      // int.
      longValue = row.Field<long?>("EdgeList"); if (longValue != null) aggEdgeList = ObjectStore.Get<Aggregate<IfcOrientedEdge>>((int)longValue.Value, false, (DataRow)null);
   }
   #endregion
}
}
