using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///An instance of IfcBooleanResult represents a single geometric boolean operation. Such instances may also be used as operands to other boolean operations.
    ///</para> 
    /// HISTORY: new entity in IFC Release 2.0
    ///</summary>
    public class IfcBooleanResult : IfcGeometricRepresentationItem, IfcBooleanOperand, IfcCsgSelect
    {
        /// <summary>
        /// <para>
        /// Boolean operator identifying the particular geometric boolean operation specified.
        /// </para> 
        /// </summary>
        public IfcBooleanOperator Operator { get { object val = Attributes["Operator"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcBooleanOperator), val)) return (IfcBooleanOperator)Enum.Parse(typeof(IfcBooleanOperator), (string)val, true); if (val is IfcBooleanOperator) return (IfcBooleanOperator)val; return IfcBooleanOperator.UNION; } set { SetAttribute(@"Operator", value); } }

        /// <summary>
        /// <para>
        /// First operand from which another operand is subtracted, clipped etc.
        /// </para> 
        /// HISTORY embedded entity of resource TpGeometricModelResource changed to IfcGeometricModelResource type
        /// </summary>
        public object FirstOperand { get { return Attributes["FirstOperand"]; } set { SetAttribute(@"FirstOperand", value); } }

        /// <summary>
        /// <para>
        /// Second operand that is subtracted, added to etc. to the other.
        /// </para> 
        /// HISTORY embedded entity of resource TpGeometricModelResource changed to IfcGeometricModelResource type
        /// </summary>
        public object SecondOperand { get { return Attributes["SecondOperand"]; } set { SetAttribute(@"SecondOperand", value); } }
    }
}
