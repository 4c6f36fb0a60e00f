using System.Runtime.Serialization;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcDraughtingCalloutElement
	public partial class IfcAnnotationSymbolOccurrence : IfcAnnotationOccurrence, IfcDraughtingCalloutElement // Entity
	{ 
	} // ENTITY
} // NAMESPACE
