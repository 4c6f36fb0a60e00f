using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///A boiler is an energy conversion device in which combustion energy of liquid, solid or gaseous form is converted to useful heat energy, the heat being generated within an insulated fire-box by atmospheric combustion.
    ///</para> 
    /// NOTE: A boiler is an energy conversion device where combustion of a fuel occurs. Within the combustion process, high temperature gases are generated and thermal energy is transferred due to the temperature difference within an insulated fire-box.
    ///<para>
    ///HISTORY New  entity in IFC2x3
    ///</para>
    ///<para>
    ///Definition from IAI documentation: A boiler is an energy conversion device where combustion of a fuel occurs. Within the combustion process, high temperature gases are generated and thermal energy is transferred due to the temperature difference within an insulated fire-box.
    ///</para>
    ///<para>
    ///NOTE:  Within IfcMechanicalEquipmentTypeEnum boiler is defined as a predefined type of mechanical part. 
    ///</para>
    ///</summary>
    public class IfcBoilerType : IfcEnergyConversionDeviceType
    {
        /// <summary>
        /// <para>
        /// Typical types of a boiler, that may be provided by the IfcBoilerTypeEnum. Usually a single type is sufficient.
        /// </para> 
        /// </summary>
        public IfcBoilerTypeEnum PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcBoilerTypeEnum), val)) return (IfcBoilerTypeEnum)Enum.Parse(typeof(IfcBoilerTypeEnum), (string)val, true); if (val is IfcBoilerTypeEnum) return (IfcBoilerTypeEnum)val; return IfcBoilerTypeEnum.WATER; } set { SetAttribute(@"PredefinedType", value); } }
    }
}
