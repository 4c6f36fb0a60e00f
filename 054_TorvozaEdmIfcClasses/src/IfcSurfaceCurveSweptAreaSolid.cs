using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Boundaries of a boundary representation?s face or non-manifold surface topology?s face surface, or the profile for the definition of a swept area (solid), may either lie on a surface or an be a true 2D profile (within a plane).
    /// HISTORY: New entity in IFC Release 1.5
    /// </summary>
    public class IfcSurfaceCurveSweptAreaSolid : IfcSweptAreaSolid
    {
        /// <summary>
        /// Start parameter value defining the actual trimmed (swept) curve, a curve bounded or unbounded
        /// </summary>
        public IfcParameterValue StartParam { get; private set; }

        /// <summary>
        /// End parameter value defining the actual trimmed (swept) curve, a curve bounded or unbounded.
        /// </summary>
        public IfcParameterValue EndParam { get; private set; }

        /// <summary>
        /// nominal basis curve. The basis curve is supposed to be within the profile plane.
        /// </summary>
        private EdmUnknown refDirectrix = null;
        /// <summary>
        /// nominal basis curve. The basis curve is supposed to be within the profile plane.
        /// </summary>
        public IfcCurve Directrix { get { return refDirectrix == null ? null : ObjectStore.Get<IfcCurve>(refDirectrix); } }

        /// <summary>
        /// optional surface to which the directrix curve and definition profile are related (lie on)
        /// </summary>
        private EdmUnknown refReferenceSurface = null;
        /// <summary>
        /// optional surface to which the directrix curve and definition profile are related (lie on)
        /// </summary>
        public IfcSurface ReferenceSurface { get { return refReferenceSurface == null ? null : ObjectStore.Get<IfcSurface>(refReferenceSurface); } }

        /// <summary>
        /// StartParam and EndParam are independent nullable columns; neither is checked against the
        /// other here.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            StartParam = (IfcParameterValue)row.Field<decimal?>("StartParam");
            EndParam = (IfcParameterValue)row.Field<decimal?>("EndParam");
            // Directrix and ReferenceSurface are kept as EdmUnknown keys, so their concrete curve
            // or surface type is decided only when read.
            int? refDirectrixKey = row.Field<int?>("Directrix");
            if (refDirectrixKey.HasValue)
            {
                refDirectrix = new EdmUnknown(refDirectrixKey.Value);
            }
            // ReferenceSurface is optional; a null key makes the property return null.
            int? refReferenceSurfaceKey = row.Field<int?>("ReferenceSurface");
            if (refReferenceSurfaceKey.HasValue)
            {
                refReferenceSurface = new EdmUnknown(refReferenceSurfaceKey.Value);
            }
        }
    }
}
