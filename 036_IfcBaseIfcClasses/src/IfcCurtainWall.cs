using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurtainWall
    ///  SUBTYPE OF (IfcBuildingElement);
    /// END_ENTITY; -- IfcCurtainWall
    /// </code>
    /// </summary>
    public class IfcCurtainWall : IfcBuildingElement {
	}
}
