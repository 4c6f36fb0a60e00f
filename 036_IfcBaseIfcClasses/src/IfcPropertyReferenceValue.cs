using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>Allows to specify a property value, that is a  of collection of other properties (designated by General Resource: <see cref="IfcProperty" />).</para>
    /// 
    /// </summary>
    public class IfcPropertyReferenceValue : IfcSimpleProperty 
    {
        /// <summary>
        /// <para>Conveys information on the relationship between the property that references the value, and the value referenced (e.g. "value is part of the context definition").</para>
        /// 
        /// </summary>
        public IfcLabel UsageName
        {
            get
            {
                // A non-string attribute value makes this cast throw; a null value yields whatever
                // IfcLabel makes of a null string.
                return (IfcLabel)(String)Attributes["UsageName"];
            }
            set
            {
                SetAttribute<String>("UsageName", (String)value);
            }
        }

        /// <summary>
        /// <para>Property value being referenced.</para>
        /// 
        /// </summary>
        public object PropertyReference
        {
            get
            {
                // Returned unconverted; callers must check the runtime type themselves.
                return Attributes["PropertyReference"];
            }
            set
            {
                SetAttribute<object>("PropertyReference", (object)value);
            }
        }
    }
}
