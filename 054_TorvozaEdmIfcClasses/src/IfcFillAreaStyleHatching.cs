using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFillAreaStyleHatching : IfcGeometricRepresentationItem, IfcFillStyleSelect
    {

        #region Attributes

        /// <summary>
        /// Typed handles created with loading deferred; each getter below resolves its handle
        /// through ObjectStore and returns null when the row had no id.
        /// </summary>
        private IfcCurveStyle refHatchLineAppearance;
        private IfcCartesianPoint refPointOfReferenceHatchLine;
        private IfcCartesianPoint refPatternStart;

        #endregion

        #region Properties
        
        /// <summary>
        /// Angle of the hatch lines.
        /// </summary>
        public IfcPlaneAngleMeasure HatchLineAngle { get; private set; }

        /// <summary>
        /// Curve name, colour and thickness for the hatching lines.
        /// </summary>
        public IfcCurveStyle HatchLineAppearance => refHatchLineAppearance == null ? null : ObjectStore.Get<IfcCurveStyle>(refHatchLineAppearance);

        /// <summary>
        /// A point on a hatch line which, taken in conjunction with the spacing, is used to find the position of all the hatch lines.
        /// </summary>
        public IfcCartesianPoint PointOfReferenceHatchLine => refPointOfReferenceHatchLine == null ? null : ObjectStore.Get<IfcCartesianPoint>(refPointOfReferenceHatchLine);

        /// <summary>
        /// The origin of the axis with respect to which the hatching pattern is to be defined.
        /// </summary>
        public IfcCartesianPoint PatternStart => refPatternStart == null ? null : ObjectStore.Get<IfcCartesianPoint>(refPatternStart);

        #endregion

        /// <summary>
        /// Reads the angle as a nullable decimal and three optional references; each reference is
        /// set only when its column is not null.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            // The stored number is taken as is; no unit conversion is applied here.
            HatchLineAngle = row.Field<decimal?>("HatchLineAngle");
            var iHatchLineAppearance = row.Field<int?>("HatchLineAppearance");
            // Registers the curve style handle only; its values are fetched when
            // HatchLineAppearance is read.
            if (iHatchLineAppearance.HasValue) refHatchLineAppearance = ObjectStore.Get<IfcCurveStyle>(iHatchLineAppearance.Value, false);
            var iPointOfReferenceHatchLine = row.Field<int?>("PointOfReferenceHatchLine");
            // Reference point and pattern start are separate handles even if both ids name the
            // same point.
            if (iPointOfReferenceHatchLine.HasValue) refPointOfReferenceHatchLine = ObjectStore.Get<IfcCartesianPoint>(iPointOfReferenceHatchLine.Value, false);
            var iPatternStart = row.Field<int?>("PatternStart");
            if (iPatternStart.HasValue) refPatternStart = ObjectStore.Get<IfcCartesianPoint>(iPatternStart.Value, false);
        }
    }
}
