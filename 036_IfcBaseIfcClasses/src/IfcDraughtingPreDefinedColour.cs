using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
/// <summary>
/// Predefined collections of colours that may used, for example, in the document
/// presentation standards.
/// 
/// NOTE: A pre-defined colour is always expressed in the IfcDraughtingPreDefinedColour
/// objects even if the colour is a monochrome.
/// 
/// HISTORY: New entity in IFC Release 2.0.
/// </summary>
public class IfcDraughtingPreDefinedColour : IfcPreDefinedColour {
}
}
