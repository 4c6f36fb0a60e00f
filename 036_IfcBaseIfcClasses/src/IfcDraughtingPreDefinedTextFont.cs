using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
/// <summary>
/// Predefined collections of textfonts and texstyles that may used, for example, in
/// the document presentation standards.
/// 
/// HISTORY: New entity in IFC Release 1.0 (November, 1996).
/// </summary>
public class IfcDraughtingPreDefinedTextFont : IfcPreDefinedTextFont {
}
}
