using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Abstract entity (subtype of IfcGeometricRepresentationItem) for CartesianTransformationOperator representation</summary>
    /// <remarks>CartesianTransformationOperator</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public abstract class IfcCartesianTransformationOperator : IfcGeometricRepresentationItem
    {
        #region Attributes
        /// <summary>GEOMETRY RESOURCE DEFINITION (IfcCartesianTransformationOperator): ENSURES UNIFORM SCALING.</summary>
        /// <remarks>Scale</remarks>
        /// <developers>IfcEntities.cs c#-template(decimal)</developers>
        public decimal? Scale { get; private set; }
        #endregion Attributes

        #region RefAttributes
        /// <remarks>Axis1</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcDirection)</developers>
        private IfcDirection refAxis1;
		/// <remarks>Axis2</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcDirection)</developers>
        private IfcDirection refAxis2;
		/// <remarks>LocalOrigin</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCartesianPoint)</developers>
        private IfcCartesianPoint refLocalOrigin;
        #endregion RefAttributes

        #region Properties
        /// <summary>GEOMETRY RESOURCE DEFINITION (IfcCartesianTransformationOperator): THE DIRECTION DEFINING THE POSITIVE X-VECTOR.</summary>
        /// <remarks>Axis1</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcDirection)</developers>
        public IfcDirection Axis1
        {
            // Each axis is resolved from the store on every read; an axis that was empty in the
            // row gives null.
            get { return refAxis1 == null ? null : ObjectStore.Get<IfcDirection>(refAxis1); }
        }
		/// <summary>GEOMETRY RESOURCE DEFINITION (IfcCartesianTransformationOperator): THE DIRECTION DEFINING THE Y-VECTOR.</summary>
        /// <remarks>Axis2</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcDirection)</developers>
        public IfcDirection Axis2
        {
            get { return refAxis2 == null ? null : ObjectStore.Get<IfcDirection>(refAxis2); }
        }
		/// <summary>GEOMETRY RESOURCE DEFINITION (IfcCartesianTransformationOperator): THE LOCAL ORIGIN PLACEMENT OF THE TRANSFORMED COORDINATES.</summary>
        /// <remarks>LocalOrigin</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCartesianPoint)</developers>
        public IfcCartesianPoint LocalOrigin
        {
            get { return refLocalOrigin == null ? null : ObjectStore.Get<IfcCartesianPoint>(refLocalOrigin); }
        }
        #endregion Properties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The geometric item columns are read first, then the scale and the three references.
            base.LoadValues(row);

            // Scale is kept nullable, so an empty value stays null; the code does not replace it
            // with a default of one.
            Scale = row.Field<decimal?>("Scale");
            int? refVal;
            // One variable is reused for Axis1, Axis2 and LocalOrigin, and each value is checked
            // for null before the store is called.
            refVal = row.Field<int?>("Axis1");
            if (refVal != null)
            {
                refAxis1 = ObjectStore.Get<IfcDirection>(refVal.Value, false);
            }
            // The value is read again from the row, so a null here cannot carry over the previous
            // axis id.
            refVal = row.Field<int?>("Axis2");
            if (refVal != null)
            {
                refAxis2 = ObjectStore.Get<IfcDirection>(refVal.Value, false);
            }
            refVal = row.Field<int?>("LocalOrigin");
            if (refVal != null)
            {
                // The origin is recorded as a reference only and is resolved when LocalOrigin is
                // read.
                refLocalOrigin = ObjectStore.Get<IfcCartesianPoint>(refVal.Value, false);
            }

        }
        #endregion Methods
    }

    /// <summary>Entity (subtype of IfcCartesianTransformationOperator) for CartesianTransformationOperator2D representation</summary>
    /// <remarks>CartesianTransformationOperator2D</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCartesianTransformationOperator2D : IfcCartesianTransformationOperator
    {
        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The 2D operator adds no columns and loads only what the base operator reads.
            base.LoadValues(row);

        }
        #endregion Methods
    }

    /// <summary>Entity (subtype of IfcCartesianTransformationOperator2D) for CartesianTransformationOperator2DnonUniform representation</summary>
    /// <remarks>CartesianTransformationOperator2DnonUniform</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCartesianTransformationOperator2DnonUniform : IfcCartesianTransformationOperator2D
    {
        #region Attributes
        /// <summary>NON UNIFORM SCALING (IFC2X3): THE APPLIED SCALE FACTOR FOR THE DIRECTION OF THE SECOND AXIS.</summary>
        /// <remarks>Scale2</remarks>
        /// <developers>IfcEntities.cs c#-template(decimal)</developers>
        public decimal? Scale2 { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The base loader has already set Scale for the first axis; Scale2 is read on top of
            // it.
            base.LoadValues(row);

            // A null Scale2 stays null; it is not set to the value of Scale.
            Scale2 = row.Field<decimal?>("Scale2");

        }
        #endregion Methods
    }

    /// <summary>Entity (subtype of IfcCartesianTransformationOperator) for CartesianTransformationOperator3D representation</summary>
    /// <remarks>CartesianTransformationOperator3D</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCartesianTransformationOperator3D : IfcCartesianTransformationOperator
    {
        #region RefAttributes
        /// <remarks>Axis3</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcDirection)</developers>
        private IfcDirection refAxis3;
        #endregion RefAttributes

        #region Properties
        /// <summary>GEOMETRY RESOURCE DEFINITION (IfcCartesianTransformationOperator3D): THE DIRECTION DEFINING THE Z-VECTOR.</summary>
        /// <remarks>Axis3</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcDirection)</developers>
        public IfcDirection Axis3
        {
            // A third axis that was empty in the row gives null; otherwise the direction is
            // resolved when the property is read.
            get { return refAxis3 == null ? null : ObjectStore.Get<IfcDirection>(refAxis3); }
        }
        #endregion Properties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The axes, origin and scale from the base operator are loaded before Axis3.
            base.LoadValues(row);

            int? refVal;
            refVal = row.Field<int?>("Axis3");
            if (refVal != null)
            {
                // Only the reference is stored here; the store resolves it later.
                refAxis3 = ObjectStore.Get<IfcDirection>(refVal.Value, false);
            }

        }
        #endregion Methods
    }

    /// <summary>Entity (subtype of IfcCartesianTransformationOperator3D) for CartesianTransformationOperator3DnonUniform representation</summary>
    /// <remarks>CartesianTransformationOperator3DnonUniform</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCartesianTransformationOperator3DnonUniform : IfcCartesianTransformationOperator3D
    {
        #region Attributes
        /// <summary>NON UNIFORM SCALING (IFC2X3): THE APPLIED SCALE FACTOR FOR THE DIRECTION OF THE SECOND AXIS.</summary>
        /// <remarks>Scale2</remarks>
        /// <developers>IfcEntities.cs c#-template(decimal)</developers>
        public decimal? Scale2 { get; private set; }
        /// <summary>NON UNIFORM SCALING (IFC2X3): THE APPLIED SCALE FACTOR FOR THE DIRECTION OF THE THIRD AXIS.</summary>
        /// <remarks>Scale3</remarks>
        /// <developers>IfcEntities.cs c#-template(decimal)</developers>
        public decimal? Scale3 { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The base loaders have already set Scale, the axes and the origin; this class adds
            // the second and third scale factors.
            base.LoadValues(row);

            // A null Scale2 or Scale3 stays null and is not filled in from Scale.
            Scale2 = row.Field<decimal?>("Scale2");
            Scale3 = row.Field<decimal?>("Scale3");

        }
        #endregion Methods
    }
}
