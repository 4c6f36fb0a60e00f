using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCostValue
    ///  SUBTYPE OF (IfcAppliedValue);
    /// 	CostType	 : OPTIONAL IfcLabel;
    /// 	Condition	 : OPTIONAL IfcText;
    /// END_ENTITY; -- IfcCostValue
    /// </code>
    /// </summary>
    public class IfcCostValue : IfcAppliedValue, IfcMetricValueSelect {

        /// <summary>
        /// Strings go through IfcLabel conversion in both directions so the store holds a plain
        /// string.
        /// </summary>
        public IfcLabel CostType { get { return (IfcLabel)(string)Attributes["CostType"]; } set { SetAttribute("CostType", (string)value); } }

        /// <summary>
        /// Stored as a plain string, the same way as CostType.
        /// </summary>
        public IfcText Condition { get { return (IfcText)(string)Attributes["Condition"]; } set { SetAttribute("Condition", (string)value); } }
	}
}
