using System.Runtime.Serialization;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcAnnotationOccurrence
	public partial class IfcAnnotationSurfaceOccurrence : IfcAnnotationOccurrence // Entity
	{ 

	} // ENTITY
} // NAMESPACE
