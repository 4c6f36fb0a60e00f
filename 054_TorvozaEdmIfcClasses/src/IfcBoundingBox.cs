using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcGeometricRepresentationItem) for BoundingBox representation</summary>
    /// <remarks>BoundingBox</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBoundingBox : IfcGeometricRepresentationItem
    {
        #region Attributes
        /// <summary>CONSTRUCTIVE GEOMETRY DEFINITION (IfcBoundingBox): THE EXTENSION AND ORIENTATION (IN RELATION TO THE X-DIRECTION) OF THE BOUNDING BOX MEASURED FROM THE REFCORNER. THEY MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>XDim</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure XDim { get; private set; }
        /// <summary>CONSTRUCTIVE GEOMETRY DEFINITION (IfcBoundingBox): THE EXTENSION AND ORIENTATION (IN RELATION TO THE Y-DIRECTION) OF THE BOUNDING BOX MEASURED FROM THE REFCORNER. THEY MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>YDim</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure YDim { get; private set; }
        /// <summary>CONSTRUCTIVE GEOMETRY DEFINITION (IfcBoundingBox): THE EXTENSION AND ORIENTATION (IN RELATION TO THE Z-DIRECTION) OF THE BOUNDING BOX MEASURED FROM THE REFCORNER. THEY MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>ZDim</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure ZDim { get; private set; }
        #endregion Attributes

        #region RefAttributes
        /// <remarks>Corner</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCartesianPoint)</developers>
        private IfcCartesianPoint refCorner;
        #endregion RefAttributes

        #region Properties
        /// <summary>CONSTRUCTIVE GEOMETRY DEFINITION (IfcBoundingBox): A CARTESIAN POINT, WHICH DEFINES ONE CORNER OF THE BOUNDING BOX.</summary>
        /// <remarks>Corner</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCartesianPoint)</developers>
        public IfcCartesianPoint Corner
        {
            // A corner that was empty in the row stays null here; otherwise the stored point is
            // resolved through the object store on each read, not when the row was loaded.
            get { return refCorner == null ? null : ObjectStore.Get<IfcCartesianPoint>(refCorner); }
        }
        #endregion Properties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The base loader runs first so that inherited attributes are in place before the
            // box's own dimensions are read.
            base.LoadValues(row);

            // The three dimensions are read as nullable decimals; the code does not check that
            // they are greater than zero.
            XDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("XDim");
            YDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("YDim");
            ZDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("ZDim");
            int? refVal;
            refVal = row.Field<int?>("Corner");
            // Without this check an empty corner column would call the store with no id; skipping
            // it leaves the reference null, which the Corner property reports as null.
            if (refVal != null)
            {
                // The false argument is passed when the reference is only recorded during loading;
                // the Corner property later resolves it through the store.
                refCorner = ObjectStore.Get<IfcCartesianPoint>(refVal.Value, false);
            }

        }
        #endregion Methods

    }
}
