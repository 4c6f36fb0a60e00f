/*
 * Loads constructive-solid-geometry items. IfcCsgPrimitive3D reads a 3D Position reference, and
 * IfcBlock adds three length columns read as decimals. IfcBooleanResult reads an Operator enum,
 * and IfcBooleanClippingResult adds nothing. The primitive and the boolean result both implement
 * the boolean-operand and CSG select interfaces.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;

    /// <summary>
    /// Abstract base for solid primitives; Position is stored from ObjectStore.Get(id, false) and
    /// resolved again in its getter, null when the column is DBNull.
    /// </summary>
    public abstract class IfcCsgPrimitive3D : IfcGeometricRepresentationItem, IfcBooleanOperand, IfcCsgSelect, ISelectClass
    {
        private IfcAxis2Placement3D refPosition;

        public IfcAxis2Placement3D Position
        {
            get
            {
                return this.refPosition == null ? null : ObjectStore.Get<IfcAxis2Placement3D>(refPosition);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            if (row.Field<int?>("Position").HasValue)
            {
                this.refPosition = ObjectStore.Get<IfcAxis2Placement3D>(row.Field<int?>("Position").Value, false);
            }
        }
    }

    public class IfcBlock : IfcCsgPrimitive3D
    {
        public IfcPositiveLengthMeasure XLength
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure YLength
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure ZLength
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // The three lengths come from nullable decimal columns, so each can be read as null
            // independently.
            this.XLength = row.Field<decimal?>("XLength");
            this.YLength = row.Field<decimal?>("YLength");
            this.ZLength = row.Field<decimal?>("ZLength");
        }
    }

    /// <summary>
    /// Derives from IfcGeometricRepresentationItem rather than IfcCsgPrimitive3D, so it has no
    /// Position column.
    /// </summary>
    public class IfcBooleanResult : IfcGeometricRepresentationItem, IfcBooleanOperand, IfcCsgSelect, ISelectClass
    {
        public IfcBooleanOperator Operator
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            string tmpOperator = row.Field<string>("Operator");
            // Null or empty text leaves Operator at its default zero enum value; text naming no
            // member makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(tmpOperator)) { this.Operator = (IfcBooleanOperator)Enum.Parse(typeof(IfcBooleanOperator), tmpOperator); }
        }
    }

    /// <summary>
    /// Adds no columns; the Operator value comes entirely from IfcBooleanResult.
    /// </summary>
    public class IfcBooleanClippingResult : IfcBooleanResult
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
