/*
 * Loads placement and B-spline curve rows. IfcPlacement reads a Location point reference, and the
 * axis-placement subclasses add Axis and/or RefDirection direction references. IfcBSplineCurve
 * copies Degree, CurveForm, ClosedCurve and SelfIntersect straight from columns and keeps a stored
 * reference to its control-point aggregate. Every reference is stored from ObjectStore.Get(id,
 * false) during LoadValues and is resolved by a second ObjectStore.Get call in the getter. Any
 * null column leaves its property null, or at the enum default for CurveForm.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;

    /// <summary>
    /// Abstract base whose LoadValues reads Location before any subclass column, since each
    /// subclass calls base first.
    /// </summary>
    public abstract class IfcPlacement : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// Stays null when the Location column is DBNull, and Location then returns null without
        /// touching ObjectStore.
        /// </summary>
        private IfcCartesianPoint refLocation;

        public IfcCartesianPoint Location
        {
            get
            {
                return this.refLocation == null ? null : ObjectStore.Get<IfcCartesianPoint>(refLocation);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            if (row.Field<int?>("Location").HasValue)
            {
                this.refLocation = ObjectStore.Get<IfcCartesianPoint>(row.Field<int?>("Location").Value, false);
            }
        }
    }

    /// <summary>
    /// Adds only an Axis direction to the inherited Location; it has no RefDirection column.
    /// </summary>
    public class IfcAxis1Placement : IfcPlacement
    {
        private IfcDirection refAxis;

        public IfcDirection Axis
        {
            get
            {
                return this.refAxis == null ? null : ObjectStore.Get<IfcDirection>(refAxis);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            if (row.Field<int?>("Axis").HasValue)
            {
                this.refAxis = ObjectStore.Get<IfcDirection>(row.Field<int?>("Axis").Value, false);
            }
        }
    }

    /// <summary>
    /// Adds only RefDirection to Location and, through the IfcAxis2Placement and ISelectClass
    /// interfaces, can stand where a 2D-or-3D axis placement is accepted.
    /// </summary>
    public class IfcAxis2Placement2D : IfcPlacement, IfcAxis2Placement, ISelectClass
    {
        private IfcDirection refRefDirection;

        public IfcDirection RefDirection
        {
            get
            {
                return this.refRefDirection == null ? null : ObjectStore.Get<IfcDirection>(refRefDirection);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            if (row.Field<int?>("RefDirection").HasValue)
            {
                this.refRefDirection = ObjectStore.Get<IfcDirection>(row.Field<int?>("RefDirection").Value, false);
            }
        }
    }

    /// <summary>
    /// Reads both Axis and RefDirection, in that order, after Location; either can be null
    /// independently of the other.
    /// </summary>
    public class IfcAxis2Placement3D : IfcPlacement, IfcAxis2Placement, ISelectClass
    {
        private IfcDirection refAxis;
        private IfcDirection refRefDirection;

        public IfcDirection Axis
        {
            get
            {
                return this.refAxis == null ? null : ObjectStore.Get<IfcDirection>(refAxis);
            }
        }

        public IfcDirection RefDirection
        {
            get
            {
                return this.refRefDirection == null ? null : ObjectStore.Get<IfcDirection>(refRefDirection);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            if (row.Field<int?>("Axis").HasValue)
            {
                this.refAxis = ObjectStore.Get<IfcDirection>(row.Field<int?>("Axis").Value, false);
            }
            if (row.Field<int?>("RefDirection").HasValue)
            {
                this.refRefDirection = ObjectStore.Get<IfcDirection>(row.Field<int?>("RefDirection").Value, false);
            }
        }
    }

    /// <summary>
    /// Abstract curve holding scalar B-spline settings and the control-point list; IfcBezierCurve
    /// inherits it without adding columns.
    /// </summary>
    public abstract class IfcBSplineCurve : IfcBoundedCurve
    {
        /// <summary>
        /// Stored reference to the aggregate of control points, null when the ControlPointsList
        /// column was DBNull.
        /// </summary>
        private EdmAggregate<IfcCartesianPoint> aggControlPointsList;

        /// <summary>
        /// Nullable, so a DBNull column is kept as null rather than becoming zero.
        /// </summary>
        public int? Degree
        {
            get;
            private set;
        }

        public IfcBSplineCurveForm CurveForm
        {
            get;
            private set;
        }

        public bool? ClosedCurve
        {
            get;
            private set;
        }

        public bool? SelfIntersect
        {
            get;
            private set;
        }

        public EdmAggregate<IfcCartesianPoint> ControlPointsList
        {
            get
            {
                if (aggControlPointsList == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcCartesianPoint>>(aggControlPointsList);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            this.Degree = row.Field<int?>("Degree");
            string tmpCurveForm = row.Field<string>("CurveForm");
            // Null or empty text leaves CurveForm at its default zero enum value; text naming no
            // member makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(tmpCurveForm)) { this.CurveForm = (IfcBSplineCurveForm)Enum.Parse(typeof(IfcBSplineCurveForm), tmpCurveForm); }
            // Both flags are nullable, so DBNull stays null instead of false.
            this.ClosedCurve = row.Field<bool?>("ClosedCurve");
            this.SelfIntersect = row.Field<bool?>("SelfIntersect");
            if (row.Field<int?>("ControlPointsList").HasValue)
            {
                this.aggControlPointsList = ObjectStore.Get<EdmAggregate<IfcCartesianPoint>>(row.Field<int?>("ControlPointsList").Value, false);
            }
        }
    }
}
