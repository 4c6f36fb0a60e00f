using System.Linq;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A swept surface is a surface defined by sweeping a curve (the profile) in a prescribed way through 3-dimensional space.
    /// </summary>
    public abstract class IfcSweptSurface : IfcSurface
    {
        /// <summary>
        /// The generator or planar cross section which is swept to form the swept surface
        /// </summary>
        private EdmUnknown refSweptCurve = null;
        /// <summary>
        /// The generator or planar cross section which is swept to form the swept surface
        /// </summary>
        public IfcProfileDef SweptCurve { get { return refSweptCurve == null ? null : ObjectStore.Get<IfcProfileDef>(refSweptCurve); } }
        /// <summary>
        /// An optional position for the swept curve; the placement describes any translation of the profile?s origin from the position of the global origin, and the orientation of the profile?s local X axis.
        /// </summary>
        private IfcAxis2Placement3D refPosition = null;
        /// <summary>
        /// An optional position for the swept curve; the placement describes any translation of the profile?s origin from the position of the global origin, and the orientation of the profile?s local X axis.
        /// </summary>
        public IfcAxis2Placement3D Position { get { return refPosition == null ? null : ObjectStore.Get<IfcAxis2Placement3D>(refPosition); } }

        /// <summary>
        /// Base loader for swept surfaces; subclasses call it before reading their own columns.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // The swept curve is stored as an EdmUnknown key and resolved as an IfcProfileDef only
            // in the getter.
            int? refSweptCurveKey = row.Field<int?>("SweptCurve");
            if (refSweptCurveKey.HasValue)
            {
                refSweptCurve = new EdmUnknown(refSweptCurveKey.Value);
            }
            // Position is optional; a null key leaves the placement null, so callers must allow
            // for that.
            int? refPositionKey = row.Field<int?>("Position");
            if (refPositionKey.HasValue)
            {
                refPosition = ObjectStore.Get<IfcAxis2Placement3D>(refPositionKey.Value, false);
            }
        }
    }
}
