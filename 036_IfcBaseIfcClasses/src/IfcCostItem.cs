using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCostItem
    ///  SUBTYPE OF (IfcControl);
    /// END_ENTITY; -- IfcCostItem
    /// </code>
    /// </summary>
    public class IfcCostItem : IfcControl {
	}
}
