/*
 * Window style values live in the inherited attribute dictionary. The two enum properties parse
 * stored names and fall back to a default member, and the two flags are nullable booleans cast
 * directly from the stored object.
 */
using System;

// WARNING: This code is machine generated.
namespace Ifc.Base.IfcClasses
{
    public class IfcWindowStyle : IfcTypeProduct
    {
        /// <summary>
        /// A stored string that names a defined member parses to it; null, empty or unknown
        /// strings, and other types, return ALUMINIUM.
        /// </summary>
        public IfcWindowStyleConstructionEnum ConstructionType { get { object t = Attributes["ConstructionType"]; if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcWindowStyleConstructionEnum), t)) { return (IfcWindowStyleConstructionEnum)System.Enum.Parse(typeof(IfcWindowStyleConstructionEnum), (string)t); } else if (t is IfcWindowStyleConstructionEnum) { return (IfcWindowStyleConstructionEnum)t; } return IfcWindowStyleConstructionEnum.ALUMINIUM; } set { SetAttribute("ConstructionType", value); } }
        /// <summary>
        /// The same parsing rule applies here, with SINGLE_PANEL as the fallback.
        /// </summary>
        public IfcWindowStyleOperationEnum OperationType { get { object t = Attributes["OperationType"]; if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcWindowStyleOperationEnum), t)) { return (IfcWindowStyleOperationEnum)System.Enum.Parse(typeof(IfcWindowStyleOperationEnum), (string)t); } else if (t is IfcWindowStyleOperationEnum) { return (IfcWindowStyleOperationEnum)t; } return IfcWindowStyleOperationEnum.SINGLE_PANEL; } set { SetAttribute("OperationType", value); } }
        /// <summary>
        /// A null stored value reads as null, not as false.
        /// </summary>
        public bool? ParameterTakesPrecedence { get { return (bool?)Attributes["ParameterTakesPrecedence"]; } set { SetAttribute("ParameterTakesPrecedence", value); } }
        public bool? Sizeable { get { return (bool?)Attributes["Sizeable"]; } set { SetAttribute("Sizeable", value); } }
    } // class IfcWindowStyle
} // namespace
