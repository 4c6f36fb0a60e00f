using System.Runtime.Serialization;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcDimensionCurveDirectedCallout
	public partial class IfcAngularDimension : IfcDimensionCurveDirectedCallout // Entity
	{ 
	} // ENTITY
} // NAMESPACE
