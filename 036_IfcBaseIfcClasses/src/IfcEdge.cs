/*
 * Links an edge to its start and end vertices by id rather than by holding the objects. Each
 * setter writes the vertex to ObjectStore and keeps only the returned id, narrowed to int and
 * wrapped in an Unknown. Each getter resolves that id through the store on every read. LoadValues
 * fills both fields from the row's ids without fetching the vertices.
 */
using System.Data;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcEdge : IfcTopologicalRepresentationItem {
   Unknown refEdgeStart;
   public  IfcVertex EdgeStart {
      get { if (refEdgeStart == null) return null; return ObjectStore.Get<IfcVertex>(refEdgeStart); }
      // Later reads resolve the id returned by the store, not the object passed in.
      set { long id = ObjectStore.SetInstanceAttribute<IfcVertex>(this, "EdgeStart", value); refEdgeStart = new Unknown((int)id); }
   }
   Unknown refEdgeEnd;
   public  IfcVertex EdgeEnd {
      get { if (refEdgeEnd == null) return null; return ObjectStore.Get<IfcVertex>(refEdgeEnd); }
      set { long id = ObjectStore.SetInstanceAttribute<IfcVertex>(this, "EdgeEnd", value); refEdgeEnd = new Unknown((int)id); }
   }


   #region IInstance
   override protected void LoadValues(DataRow row) {
      base.LoadValues(row);
      long? longValue;
      // Only the id is wrapped here; the vertex itself is fetched lazily when EdgeStart is read.
      longValue = row.Field<long?>("EdgeStart"); if (longValue != null) refEdgeStart = (Unknown)new Unknown((int)longValue);
      longValue = row.Field<long?>("EdgeEnd"); if (longValue != null) refEdgeEnd = (Unknown)new Unknown((int)longValue);
   }
   #endregion
}
}
