using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Complex entity (subtype of IfcBoundaryCondition) for BoundaryNodeCondition representation</summary>
    /// <remarks>BoundaryNodeCondition</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBoundaryNodeCondition : IfcBoundaryCondition
    {
        #region Attributes
        /// <summary>BOUNDARY NODE CONDITION DEFINITION: NODE POSITION</summary>
        /// <remarks>LinearStiffnessX</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLinearStiffnessMeasure)</developers>
        public IfcLinearStiffnessMeasure LinearStiffnessX { get; private set; }
        /// <summary>BOUNDARY NODE CONDITION DEFINITION: NODE POSITION</summary>
        /// <remarks>LinearStiffnessY</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLinearStiffnessMeasure)</developers>
        public IfcLinearStiffnessMeasure LinearStiffnessY { get; private set; }
        /// <summary>BOUNDARY NODE CONDITION DEFINITION: NODE POSITION</summary>
        /// <remarks>LinearStiffnessZ</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLinearStiffnessMeasure)</developers>
        public IfcLinearStiffnessMeasure LinearStiffnessZ { get; private set; }
        /// <summary>BOUNDARY NODE CONDITION DEFINITION: NODE POSITION</summary>
        /// <remarks>RotationalStiffnessX</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRotationalStiffnessMeasure)</developers>
        public IfcRotationalStiffnessMeasure RotationalStiffnessX { get; private set; }
        /// <summary>BOUNDARY NODE CONDITION DEFINITION: NODE POSITION</summary>
        /// <remarks>RotationalStiffnessY</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRotationalStiffnessMeasure)</developers>
        public IfcRotationalStiffnessMeasure RotationalStiffnessY { get; private set; }
        /// <summary>BOUNDARY NODE CONDITION DEFINITION: NODE POSITION</summary>
        /// <remarks>RotationalStiffnessZ</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRotationalStiffnessMeasure)</developers>
        public IfcRotationalStiffnessMeasure RotationalStiffnessZ { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The base class reads its own columns first, so every inherited attribute is set
            // before this class adds the stiffness values from the same row.
            base.LoadValues(row);

            // Each stiffness column is read as a nullable decimal, so a missing value in the row
            // reaches the measure type's explicit conversion as null rather than as zero.
            LinearStiffnessX = (IfcLinearStiffnessMeasure)row.Field<decimal?>("LinearStiffnessX");
            LinearStiffnessY = (IfcLinearStiffnessMeasure)row.Field<decimal?>("LinearStiffnessY");
            LinearStiffnessZ = (IfcLinearStiffnessMeasure)row.Field<decimal?>("LinearStiffnessZ");
            // The rotational stiffnesses use a different measure type from the linear ones,
            // although all six come from decimal columns of the same row.
            RotationalStiffnessX = (IfcRotationalStiffnessMeasure)row.Field<decimal?>("RotationalStiffnessX");
            RotationalStiffnessY = (IfcRotationalStiffnessMeasure)row.Field<decimal?>("RotationalStiffnessY");
            RotationalStiffnessZ = (IfcRotationalStiffnessMeasure)row.Field<decimal?>("RotationalStiffnessZ");

        }
        #endregion Methods
    }
}
