using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///An IfcBoundingBox is an axis aligned bounding box (AABB) aligned with the local coordinate system.
    ///</para> 
    ///<para>
    ///Remarks: The IfcBoundingBox is defined within the same coordinate system as the geometric representation item to which it belongs. The bounding box can be used for clash detection and as box proxy in geometric representations where geometry is not yet available.
    ///</para>
    /// HISTORY: Changed to IfcGeometricRepresentationItem as supertype from former IfcBox in IFC2x Edition 2.
    ///</summary>
    public class IfcBoundingBox : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// <para>
        /// Size of the bounding box in the X direction.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure XDim { get { return (IfcPositiveLengthMeasure)(double?)Attributes["XDim"]; } set { SetAttribute(@"XDim", (double?)value); } }

        /// <summary>
        /// <para>
        /// Size of the bounding box in the Y direction.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure YDim { get { return (IfcPositiveLengthMeasure)(double?)Attributes["YDim"]; } set { SetAttribute(@"YDim", (double?)value); } }

        /// <summary>
        /// <para>
        /// Size of the bounding box in the Z direction.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure ZDim { get { return (IfcPositiveLengthMeasure)(double?)Attributes["ZDim"]; } set { SetAttribute(@"ZDim", (double?)value); } }
        /// <summary>
        /// <para>
        /// A particular point used to position the extent, or bounds, relative to the local coordinate system.
        /// </para> 
        /// </summary>
        public IfcCartesianPoint Corner
        {
            // Corner is resolved from the store on every read. XDim, YDim and ZDim come straight
            // from Attributes.
            get
            {
                if (refCorner == null) return null;
                return ObjectStore.Get<IfcCartesianPoint>((IInstance)refCorner);
            }
            set
            {
                // The corner is written to the store before the local reference is replaced.
                ObjectStore.SetInstanceAttribute(this, @"Corner", value);
                refCorner = value;
            }
        }
        private IfcCartesianPoint refCorner;

        /// <summary>
        /// Base representation-item columns load first, then the Corner reference.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valCorner = row.Field<long?>("Corner");
            // A null Corner column leaves the corner unset. Otherwise the id is narrowed to int
            // and resolved eagerly.
            if (valCorner.HasValue) refCorner = ObjectStore.Get<IfcCartesianPoint>((int)valCorner.Value);
        }
    }
}
