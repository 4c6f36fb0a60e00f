using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
/// <summary>
/// Predefined collections of curve fonts that may used, for example, in the document
/// presentation standards.
/// 
/// HISTORY: New entity in IFC Release 2.0.
/// </summary>
public class IfcDraughtingPreDefinedCurveFont : IfcPreDefinedCurveFont {
}
}
