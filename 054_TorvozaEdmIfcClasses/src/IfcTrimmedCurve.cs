using System;
using System.Data;
using System.Linq;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// The trimmed curve is a curve that uses trimming, which is derived by cutting off or trimming some portion of the basis curve
    /// being a bounded curve segment that is the result of tracing a curve between two points.
    /// </summary>
    /// <remarks>
    /// The two intersections serve as the starting point and the termination point for the tracing of the segment. When the sense
    /// agreement flag is true the trimmed curve is oriented in the same direction as the basis curve.  When the sense agreement flag
    /// is false the trimmed curve is oriented in the opposite direction from the basis curve.  When the basis curve is a composite
    /// curve, the trimming points will divide the curve into more than two sections as follows:
    /// a) If trimmed with a point each trim point will create two new segments from the point originally divided by the trim point.
    /// b) If trimmed with parameters, each trim parameter will create two new segments from the parts of the segment divided by
    /// the trim parameter.
    /// As a consequence, the trimming must be done before any of the core curve transition segments are added. The figures
    /// shown below illustrate the trimming applied to a single curve. NOTE 1 If required  out in the wrong sense  in an earlier stage,
    /// it must be corrected by an IfcEdgeCurve
    /// </remarks>
    public class IfcTrimmedCurve : IfcBoundedCurve
    {
        /// <summary>
        /// Only the basis curve id is stored; the curve is fetched from the store on each read.
        /// </summary>
        private EdmUnknown refBasisCurve;
        /// <summary>
        /// The two trim aggregates are null when their columns are null, so Trim1 and Trim2 return
        /// null rather than an empty list.
        /// </summary>
        private EdmAggregate<IfcTrimmingSelect> aggTrim1;
        private EdmAggregate<IfcTrimmingSelect> aggTrim2;
        
        /// <summary>
        /// Sense of trimmed curve related to basis curve.
        /// </summary>
        public bool? SenseAgreement { get; private set; }
        
        /// <summary>
        /// Preferred representation of trimming when both parameter and point trimming are consistent. For best results
        /// (compatibility with previous versions of the schema), the trimming points and trimming parameters should always be
        /// consistent and SHOULD be fixed to either be TRIM_POINT or TRIM_PARAMETER as defined in
        /// P21 enumeration IfcTrimmingPreference.
        /// NOTE: 1 Process for trimming based on the master representation and errors due to the trim envelope fit
        /// tolerance (a small intuitive...):
        /// For the master representation TRIM_POINT
        /// 1 Trim the curve at its intersections with the envelopes of the specified trimming points (cartesian point)
        /// 2 If no intersection is found, take the hint (parameter value) as the trimming parameter.
        /// 3 If no intersection and no hint has been defined, report an error.
        /// For the master representation TRIM_PARAMETER
        /// 1 Trim the curve at the specified parameter values (parameter value).
        /// 2 If no parameter values has been defined, trim the curve at its intersections with the envelopes of the specified
        /// trimming points (cartesian point), if any.
        /// 3 If no parameter values and no trimming points has been defined, report an error.
        /// 4 if any trim point has no intersection with the curve, create a deviation warning/error
        /// 5 if any trim point is not compatible with the trimming parameter, create a deviation warning/error
        /// NOTE Errors due to the comparison of the intersection positions with the hints, must be recognized by the importing application
        /// because the importing application might decide not to trim the curve if the distance between the intersection position and the
        /// hint is too big.
        /// </summary>
        public IfcTrimmingPreference MasterRepresentation { get; private set; }
        
        /// <summary>
        /// Curve being trimmed.
        /// </summary>
        public IfcCurve BasisCurve
        {
            get
            {
                // Resolves the id through the store as an IfcCurve on every call.
                return refBasisCurve == null ? null : ObjectStore.Get<IfcCurve>(refBasisCurve);
            }
        }

        /// <summary>
        /// First trimming specifier.
        /// </summary>
        public EdmAggregate<IfcTrimmingSelect> Trim1
        {
            get
            {
                // Fetched from the store on each read like the other aggregates.
                return aggTrim1 == null ? null : ObjectStore.Get<EdmAggregate<IfcTrimmingSelect>>(aggTrim1);
            }
        }

        /// <summary>
        /// Second trimming specifier.
        /// </summary>
        public EdmAggregate<IfcTrimmingSelect> Trim2
        {
            get
            {
                return aggTrim2 == null ? null : ObjectStore.Get<EdmAggregate<IfcTrimmingSelect>>(aggTrim2);
            }
        }

        /// <summary>
        /// Loads the bounded curve values first, then sense, preference, basis curve and the two
        /// trims.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // SenseAgreement stays nullable; a null cell keeps it null rather than false.
            this.SenseAgreement = row.Field<bool?>("SenseAgreement");
            
            // MasterRepresentation is parsed only when non-empty, else it keeps the enum default;
            // an unknown name throws.
            string MasterRepresentation = row.Field<string>("MasterRepresentation");
            if (!String.IsNullOrEmpty(MasterRepresentation))
                this.MasterRepresentation = (IfcTrimmingPreference)Enum.Parse(typeof(IfcTrimmingPreference), MasterRepresentation);
            
            // The basis curve is held as an EdmUnknown id, while the trims are fetched as
            // aggregates right away.
            int? BasisCurve = row.Field<int?>("BasisCurve");
            if (BasisCurve != null)
                this.refBasisCurve = new EdmUnknown((int)BasisCurve);
           
            // Trim1 and Trim2 are read the same way and independently, so one may be set while the
            // other stays null.
            int? Trim1 = row.Field<int?>("Trim1");
            if (Trim1 != null)
                this.aggTrim1 = ObjectStore.Get<EdmAggregate<IfcTrimmingSelect>>((int)Trim1);
           
            int? Trim2 = row.Field<int?>("Trim2");
            if (Trim2 != null)
                this.aggTrim2 = ObjectStore.Get<EdmAggregate<IfcTrimmingSelect>>((int)Trim2);
        }
    }
}
