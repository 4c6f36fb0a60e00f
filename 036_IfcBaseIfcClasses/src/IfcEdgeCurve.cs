using System.Data;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
/// <summary>
/// The curve shall lie in the ccurrent three dimensional space which can not be the
/// one resulting from a Cartesian point offset.
/// 
/// The bounding points of the curve lie on that curve. They are the positions given
/// as the bounding point of the edge (EdgeStart and EdgeEnd of IfcEdge) along the
/// curve.
/// 
/// HISTORY: New entity in IFC Release 2x. In earlier releases, the edge geometry was
/// inherited from IfcEdge.
/// </summary>
public class IfcEdgeCurve : IfcEdge ,IfcCurveOrEdgeCurve {
   /// <summary>
   /// Nullable flag: true means the edge runs the same way as its curve, false the opposite way,
   /// and null means unset.
   /// </summary>
   public bool?  SameSense {
      get { return (bool?)Attributes["SameSense"]; }
      set { SetAttribute<bool?>("SameSense", value); }
   }
   Unknown refEdgeGeometry;
   /// <summary>
   /// Curve geometry is kept by id like the inherited vertices; reads resolve it through the store.
   /// </summary>
   public  IfcCurve EdgeGeometry {
      get { if (refEdgeGeometry == null) return null; return ObjectStore.Get<IfcCurve>(refEdgeGeometry); }
      set { long id = ObjectStore.SetInstanceAttribute<IfcCurve>(this, "EdgeGeometry", value); refEdgeGeometry = new Unknown((int)id); }
   }


   #region IInstance
   /// <summary>
   /// The base call loads EdgeStart and EdgeEnd before the geometry id is read.
   /// </summary>
   override protected void LoadValues(DataRow row) {
      base.LoadValues(row);
      long? longValue;
      longValue = row.Field<long?>("EdgeGeometry"); if (longValue != null) refEdgeGeometry = (Unknown)new Unknown((int)longValue);
   }
   #endregion
}
}
