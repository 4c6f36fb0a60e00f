/*
 * Loads structural boundary conditions. IfcBoundaryCondition reads the Name column,
 * IfcBoundaryEdgeCondition adds six per-length stiffness values, and IfcBoundaryFaceCondition adds
 * three per-area stiffness values. Every stiffness comes from a nullable decimal column, so any of
 * them may be null.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;

    /// <summary>
    /// Derives directly from EdmInstance, and its LoadValues calls no base method, so Name is the
    /// first column read for every boundary condition.
    /// </summary>
    public abstract class IfcBoundaryCondition : EdmInstance
    {
        public IfcLabel Name
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            // Field<string> gives null when Name is DBNull.
            this.Name = row.Field<string>("Name");
        }
    }

    /// <summary>
    /// Edge condition with linear stiffness in X, Y and Z followed by rotational stiffness in the
    /// same axes.
    /// </summary>
    public class IfcBoundaryEdgeCondition : IfcBoundaryCondition
    {
        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthX
        {
            get;
            private set;
        }

        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthY
        {
            get;
            private set;
        }

        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthZ
        {
            get;
            private set;
        }

        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthX
        {
            get;
            private set;
        }

        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthY
        {
            get;
            private set;
        }

        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthZ
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            // Name is read before the stiffness columns by the base call.
            base.LoadValues(row);

            // Each of the six values is read independently, so a row may give some axes and leave
            // others null.
            this.LinearStiffnessByLengthX = row.Field<decimal?>("LinearStiffnessByLengthX");
            this.LinearStiffnessByLengthY = row.Field<decimal?>("LinearStiffnessByLengthY");
            this.LinearStiffnessByLengthZ = row.Field<decimal?>("LinearStiffnessByLengthZ");
            this.RotationalStiffnessByLengthX = row.Field<decimal?>("RotationalStiffnessByLengthX");
            this.RotationalStiffnessByLengthY = row.Field<decimal?>("RotationalStiffnessByLengthY");
            this.RotationalStiffnessByLengthZ = row.Field<decimal?>("RotationalStiffnessByLengthZ");
        }
    }

    /// <summary>
    /// Face condition with only linear stiffness per area along X, Y and Z and no rotational terms.
    /// </summary>
    public class IfcBoundaryFaceCondition : IfcBoundaryCondition
    {
        public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaX
        {
            get;
            private set;
        }

        public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaY
        {
            get;
            private set;
        }

        public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaZ
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // The three per-area values are read after Name, each null when its column is DBNull.
            this.LinearStiffnessByAreaX = row.Field<decimal?>("LinearStiffnessByAreaX");
            this.LinearStiffnessByAreaY = row.Field<decimal?>("LinearStiffnessByAreaY");
            this.LinearStiffnessByAreaZ = row.Field<decimal?>("LinearStiffnessByAreaZ");
        }
    }
}
