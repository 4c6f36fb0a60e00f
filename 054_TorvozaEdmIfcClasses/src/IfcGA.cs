/*
 * Loads geometric set, representation context, grid and placement entities from a DataRow whose
 * column names match the property names. Subclasses run the base LoadValues first and then read
 * their own columns, so one row must carry every column of the whole inheritance chain. Scalar
 * columns become properties at load time. Integer columns naming other objects become fields,
 * either through ObjectStore.Get or wrapped in an EdmUnknown. The public getters return null when
 * the column was null, and otherwise hand those fields back through ObjectStore.Get on every read.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
    public class IfcGeometricSet : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// Holds the aggregate fetched for the Elements column; it stays null when that column is
        /// DBNull or LoadValues has not run.
        /// </summary>
        EdmAggregate<IfcGeometricSetSelect> aggElements;

        public EdmAggregate<IfcGeometricSetSelect> Elements
        {
            // Null stays null; otherwise the stored aggregate is passed through ObjectStore.Get
            // again on each read instead of being returned as is.
            get { return aggElements == null ? null : ObjectStore.Get(aggElements); }
        }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // Field<int?> yields null for DBNull, so a row with no Elements id leaves aggElements
            // null, while an id such as 42 is handed to ObjectStore.Get as 42. A column missing
            // from the table throws ArgumentException.
            int? oElements = row.Field<int?>("Elements");
            if (oElements != null) { aggElements = ObjectStore.Get<EdmAggregate<IfcGeometricSetSelect>>((int)oElements); }
        }
    }
    public class IfcGeometricCurveSet : IfcGeometricSet
    {
        /// <summary>
        /// Adds no columns of its own; Elements comes entirely from the IfcGeometricSet load.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
    public class IfcRepresentationContext : EdmInstance
    {
        EdmAggregate<IfcRepresentation> invAggRepresentationsInContext;

        public IfcLabel ContextIdentifier { get; private set; }
        public IfcLabel ContextType { get; private set; }
        public EdmAggregate<IfcRepresentation> RepresentationsInContext
        {
            get { return invAggRepresentationsInContext == null ? null : ObjectStore.Get(invAggRepresentationsInContext); }
        }
        protected override void LoadValues(DataRow row)
        {
            // Reads ContextIdentifier and ContextType as strings and converts them with the
            // explicit IfcLabel cast. Subclass loads call this first, so these are set before the
            // subclass reads its own columns.
            this.ContextIdentifier = (IfcLabel)row.Field<string>("ContextIdentifier");
            this.ContextType = (IfcLabel)row.Field<string>("ContextType");
            // The RepresentationsInContext column holds an object id, not the representations; the
            // aggregate is fetched once here and kept for the getter.
            int? oRepresentationsInContext = row.Field<int?>("RepresentationsInContext");
            if (oRepresentationsInContext != null) { invAggRepresentationsInContext = ObjectStore.Get<EdmAggregate<IfcRepresentation>>(((int)oRepresentationsInContext)); }
        }
    }
    public class IfcGeometricRepresentationContext : IfcRepresentationContext
    {
        IfcDirection refTrueNorth;
        EdmAggregate<IfcGeometricRepresentationSubContext> invAggHasSubContexts;

        public IfcDimensionCount CoordinateSpaceDimension { get; private set; }
        public decimal? Precision { get; private set; }
        public IfcDirection TrueNorth { get { return refTrueNorth == null ? null : ObjectStore.Get(refTrueNorth); } }
        public EdmAggregate<IfcGeometricRepresentationSubContext> HasSubContexts
        {
            get { return invAggHasSubContexts == null ? null : ObjectStore.Get(invAggHasSubContexts); }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // A DBNull CoordinateSpaceDimension arrives as a null int? and is passed to the
            // IfcDimensionCount cast as is. Precision below stays a plain decimal? that can be
            // null.
            this.CoordinateSpaceDimension = (IfcDimensionCount)row.Field<int?>("CoordinateSpaceDimension");
            this.Precision = row.Field<decimal?>("Precision");
            int? oTrueNorth = row.Field<int?>("TrueNorth");
            if (oTrueNorth != null) { refTrueNorth = ObjectStore.Get<IfcDirection>((int)oTrueNorth); }
            int? oHasSubContexts = row.Field<int?>("HasSubContexts");
            if (oHasSubContexts != null) { invAggHasSubContexts = ObjectStore.Get<EdmAggregate<IfcGeometricRepresentationSubContext>>((int)oHasSubContexts); }
        }
    }
    public class IfcGeometricRepresentationSubContext : IfcGeometricRepresentationContext
    {
        /// <summary>
        /// Keeps only the row id of the parent; the target type IfcGeometricRepresentationContext
        /// is supplied when ParentContext is read, not at load time.
        /// </summary>
        EdmUnknown refParentContext;

        public IfcPositiveRatioMeasure TargetScale { get; private set; }
        public IfcGeometricProjectionEnum TargetView { get; private set; }
        public IfcLabel UserDefinedTargetView { get; private set; }
        public IfcGeometricRepresentationContext ParentContext
        {
            get { return refParentContext == null ? null : ObjectStore.Get<IfcGeometricRepresentationContext>(refParentContext); }
        }

        protected override void LoadValues(DataRow row)
        {
            // Runs the IfcGeometricRepresentationContext load, which itself runs the
            // IfcRepresentationContext load, so the row must hold the columns of all three
            // classes.
            base.LoadValues(row);
            this.TargetScale = (IfcPositiveRatioMeasure)row.Field<decimal?>("TargetScale");
            string sTargetView = row.Field<string>("TargetView");
            // A null or empty TargetView leaves the property at the enum's default value. Any
            // other string goes to Enum.Parse, which matches names case-sensitively, also accepts
            // a numeric string, and throws ArgumentException for an unknown name.
            if (!string.IsNullOrEmpty(sTargetView)) { this.TargetView = (IfcGeometricProjectionEnum)Enum.Parse(typeof(IfcGeometricProjectionEnum), sTargetView); }
            this.UserDefinedTargetView = (IfcLabel)row.Field<string>("UserDefinedTargetView");
            int? oParentContext = row.Field<int?>("ParentContext");
            // Unlike TrueNorth, no ObjectStore lookup happens here; an id of 17 just becomes new
            // EdmUnknown(17).
            if (oParentContext != null) { refParentContext = new EdmUnknown((int)oParentContext); }
        }
    }
    public class IfcGrid : IfcProduct
    {
        EdmAggregate<IfcGridAxis> aggUAxes;
        EdmAggregate<IfcGridAxis> aggVAxes;
        EdmAggregate<IfcGridAxis> aggWAxes;
        EdmAggregate<IfcRelContainedInSpatialStructure> invAggContainedInStructure;

        public EdmAggregate<IfcGridAxis> UAxes { get { return aggUAxes == null ? null : ObjectStore.Get(aggUAxes); } }
        public EdmAggregate<IfcGridAxis> VAxes { get { return aggVAxes == null ? null : ObjectStore.Get(aggVAxes); } }
        public EdmAggregate<IfcGridAxis> WAxes { get { return aggWAxes == null ? null : ObjectStore.Get(aggWAxes); } }
        public EdmAggregate<IfcRelContainedInSpatialStructure> ContainedInStructure
        {
            get { return invAggContainedInStructure == null ? null : ObjectStore.Get(invAggContainedInStructure); }
        }

        /// <summary>
        /// After the IfcProduct columns, reads three axis aggregates and one containment aggregate.
        /// Each is independent, so any subset of them may be null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            int? oUAxes = row.Field<int?>("UAxes");
            if (oUAxes != null) { aggUAxes = ObjectStore.Get<EdmAggregate<IfcGridAxis>>((int)oUAxes); }
            int? oVAxes = row.Field<int?>("VAxes");
            if (oVAxes != null) { aggVAxes = ObjectStore.Get<EdmAggregate<IfcGridAxis>>((int)oVAxes); }
            int? oWAxes = row.Field<int?>("WAxes");
            if (oWAxes != null) { aggWAxes = ObjectStore.Get<EdmAggregate<IfcGridAxis>>((int)oWAxes); }
            int? oContainedInStructure = row.Field<int?>("ContainedInStructure");
            if (oContainedInStructure != null) { invAggContainedInStructure = ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>((int)oContainedInStructure); }
        }
    }
    public class IfcGridAxis : EdmInstance
    {
        EdmUnknown refAxisCurve;
        EdmAggregate<IfcGrid> invAggPartOfW;
        EdmAggregate<IfcGrid> invAggPartOfV;
        EdmAggregate<IfcGrid> invAggPartOfU;
        EdmAggregate<IfcVirtualGridIntersection> invAggHasIntersections;

        public IfcLabel AxisTag { get; private set; }
        public IfcBoolean SameSense { get; private set; }
        public IfcCurve AxisCurve { get { return refAxisCurve == null ? null : ObjectStore.Get<IfcCurve>(refAxisCurve); } }
        public EdmAggregate<IfcGrid> PartOfW { get { return invAggPartOfW == null ? null : ObjectStore.Get(invAggPartOfW); } }
        public EdmAggregate<IfcGrid> PartOfV { get { return invAggPartOfV == null ? null : ObjectStore.Get(invAggPartOfV); } }
        public EdmAggregate<IfcGrid> PartOfU { get { return invAggPartOfU == null ? null : ObjectStore.Get(invAggPartOfU); } }
        public EdmAggregate<IfcVirtualGridIntersection> HasIntersections
        {
            get { return invAggHasIntersections == null ? null : ObjectStore.Get(invAggHasIntersections); }
        }

        protected override void LoadValues(DataRow row)
        {
            this.AxisTag = (IfcLabel)row.Field<string>("AxisTag");
            this.SameSense = (IfcBoolean)row.Field<bool?>("SameSense");
            int? oAxisCurve = row.Field<int?>("AxisCurve");
            if (oAxisCurve != null) { refAxisCurve = new EdmUnknown((int)oAxisCurve); }
            // PartOfW, PartOfV and PartOfU are read the same way, each from its own column, so an
            // axis can have any combination of them filled.
            int? oPartOfW = row.Field<int?>("PartOfW");
            if (oPartOfW != null) { invAggPartOfW = ObjectStore.Get<EdmAggregate<IfcGrid>>((int)oPartOfW); }
            int? oPartOfV = row.Field<int?>("PartOfV");
            if (oPartOfV != null) { invAggPartOfV = ObjectStore.Get<EdmAggregate<IfcGrid>>((int)oPartOfV); }
            int? oPartOfU = row.Field<int?>("PartOfU");
            if (oPartOfU != null) { invAggPartOfU = ObjectStore.Get<EdmAggregate<IfcGrid>>((int)oPartOfU); }
            int? oHasIntersections = row.Field<int?>("HasIntersections");
            if (oHasIntersections != null) { invAggHasIntersections = ObjectStore.Get<EdmAggregate<IfcVirtualGridIntersection>>((int)oHasIntersections); }
        }
    }
    /// <summary>
    /// Abstract base for placements that holds the two aggregates shared by its subclasses.
    /// Subclass loads such as IfcGridPlacement call this LoadValues first to fill them.
    /// </summary>
    public abstract class IfcObjectPlacement : EdmInstance
    {
        EdmAggregate<IfcProduct> invAggPlacesObject;
        EdmAggregate<IfcLocalPlacement> invAggReferencedByPlacements;

        public EdmAggregate<IfcProduct> PlacesObject { get { return invAggPlacesObject == null ? null : ObjectStore.Get(invAggPlacesObject); } }
        public EdmAggregate<IfcLocalPlacement> ReferencedByPlacements
        {
            get { return invAggReferencedByPlacements == null ? null : ObjectStore.Get(invAggReferencedByPlacements); }
        }

        protected override void LoadValues(DataRow row)
        {
            int? oPlacesObject = row.Field<int?>("PlacesObject");
            if (oPlacesObject != null) { invAggPlacesObject = ObjectStore.Get<EdmAggregate<IfcProduct>>((int)oPlacesObject); }
            int? oReferencedByPlacements = row.Field<int?>("ReferencedByPlacements");
            if (oReferencedByPlacements != null) { invAggReferencedByPlacements = ObjectStore.Get<EdmAggregate<IfcLocalPlacement>>((int)oReferencedByPlacements); }
        }
    }
    public class IfcGridPlacement : IfcObjectPlacement
    {
        /// <summary>
        /// Both fields hold IfcVirtualGridIntersection objects fetched at load, one for the
        /// location and one for the reference direction. Each is null when its column was DBNull.
        /// </summary>
        IfcVirtualGridIntersection refPlacementLocation;
        IfcVirtualGridIntersection refPlacementRefDirection;

        public IfcVirtualGridIntersection PlacementLocation
        {
            get { return refPlacementLocation == null ? null : ObjectStore.Get(refPlacementLocation); }
        }
        public IfcVirtualGridIntersection PlacementRefDirection
        {
            get { return refPlacementRefDirection == null ? null : ObjectStore.Get(refPlacementRefDirection); }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            int? oPlacementLocation = row.Field<int?>("PlacementLocation");
            if (oPlacementLocation != null) { refPlacementLocation = ObjectStore.Get<IfcVirtualGridIntersection>((int)oPlacementLocation); }
            int? oPlacementRefDirection = row.Field<int?>("PlacementRefDirection");
            if (oPlacementRefDirection != null) { refPlacementRefDirection = ObjectStore.Get<IfcVirtualGridIntersection>((int)oPlacementRefDirection); }
        }
    }
}
