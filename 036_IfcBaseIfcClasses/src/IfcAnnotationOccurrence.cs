using System.Runtime.Serialization;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	[KnownType(typeof(IfcAnnotationCurveOccurrence))]
	[KnownType(typeof(IfcAnnotationFillAreaOccurrence))]
	[KnownType(typeof(IfcAnnotationSurfaceOccurrence))]
	[KnownType(typeof(IfcAnnotationSymbolOccurrence))]
	[KnownType(typeof(IfcAnnotationTextOccurrence))] // Interface: IfcStyledItem
	public abstract partial class IfcAnnotationOccurrence : IfcStyledItem // Entity
	{ 
	} // ENTITY
} // NAMESPACE
