using System.Linq;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// An IfcSweptDiskSolid defines a solid constructed from a single directrix curve drawing a circle or circular ring along its length.
    /// </summary>
    /// <remarks>The disk or circular ring is positioned such that the curve is normal to the disk or ring. An optional inner radius can be specified to draw a circular tube along the directrix.
    /// If the directrix curve itself has a non constant radius, the sweeping is performed in parameter space. The default radius is 1,0, which defines a unit size circle.
    /// HISTORY: Added in IFC Release 1.5</remarks>
    public class IfcSweptDiskSolid : IfcSolidModel
    {
        /// <summary>
        /// The radius of the outer circle which is swept using the curved profile as its centre. A constant radius is assumed.
        /// </summary>
        public IfcPositiveLengthMeasure Radius { get; private set; }

        /// <summary>
        /// The radius of the inner circle which is swept using the curved profile as its centre. A constant inner radius is assumed. When left undefined, then a solid disk is provided rather than a circular ring.
        /// </summary>
        public IfcPositiveLengthMeasure InnerRadius { get; private set; }

        /// <summary>
        /// The start parameter defines a value of the parameter space of the directrix at which the sweeping operation starts.
        /// </summary>
        public IfcParameterValue StartParam { get; private set; }

        /// <summary>
        /// The end parameter defines a value of the parameter space of the directrix at which the sweeping operation ends.
        /// </summary>
        public IfcParameterValue EndParam { get; private set; }

        /// <summary>
        /// The directrix defines the curve along which the outer and inner (optional) radius of the disk and ring are swept.
        /// </summary>
        private EdmUnknown refDirectrix = null;
        /// <summary>
        /// The directrix defines the curve along which the outer and inner (optional) radius of the disk and ring are swept.
        /// </summary>
        public IfcCurve Directrix { get { return refDirectrix == null ? null : ObjectStore.Get<IfcCurve>(refDirectrix); } }

        /// <summary>
        /// The two radii and two parameters are independent nullable reads; no ordering between
        /// them is enforced here.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");
            // An inner radius column that is null passes null into the cast; this is how a solid
            // disk with no ring is represented.
            InnerRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("InnerRadius");
            StartParam = (IfcParameterValue)row.Field<decimal?>("StartParam");
            EndParam = (IfcParameterValue)row.Field<decimal?>("EndParam");
            // The directrix is kept as an EdmUnknown key; its curve type is resolved only when
            // Directrix is read.
            int? refDirectrixKey = row.Field<int?>("Directrix");
            if (refDirectrixKey.HasValue)
            {
                refDirectrix = new EdmUnknown(refDirectrixKey.Value);
            }
        }
    }
}
