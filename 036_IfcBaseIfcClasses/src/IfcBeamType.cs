using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The IfcBeamType defines a standardized type of beam, not specifically occurring in a building model, but providing common information that is valid for all occurrences. The information provided may for example include common geometry or performance, or one or more constraints that apply to each occurrence.
    ///</para> 
    ///HISTORY: New entity in IFC4.
    ///</summary>
    public class IfcBeamType : IfcBuildingElementType
    {
        /// <summary>
        /// <para>
        /// Identifies the predefined types of a beam from which the type required may be set.
        /// </para> 
        /// </summary>
        public IfcBeamTypeEnum PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcBeamTypeEnum), val)) return (IfcBeamTypeEnum)Enum.Parse(typeof(IfcBeamTypeEnum), (string)val, true); if (val is IfcBeamTypeEnum) return (IfcBeamTypeEnum)val; return IfcBeamTypeEnum.BEAM; } set { SetAttribute(@"PredefinedType", value); } }
    }
}
