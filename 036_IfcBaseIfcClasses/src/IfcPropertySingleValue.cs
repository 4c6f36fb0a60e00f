using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>  Allows to specify a property value with exactly one value. </para>
    /// 
    /// </summary>
    public class IfcPropertySingleValue : IfcSimpleProperty 
    {
        /// <summary>
        /// <para> Single value that specify the property.</para>
        /// 
        /// </summary>
        public object NominalValue
        {
            get
            {
                // Returned as stored, with no conversion; the runtime type depends on what was
                // written or loaded.
                return Attributes["NominalValue"];
            }
            set
            {
                SetAttribute<object>("NominalValue", (object)value);
            }
        }

        /// <summary>
        /// <para> Unit, of which value of the property. Overrides the UnitComponent of the property template definition for the specific case that the property is a numeric value or has a unit expressed.</para>
        /// 
        /// </summary>
        public object Unit
        {
            get
            {
                // This unit is not checked against NominalValue, so a unit and a non-numeric value
                // can be stored together.
                return Attributes["Unit"];
            }
            set
            {
                SetAttribute<object>("Unit", (object)value);
            }
        }
    }
}
