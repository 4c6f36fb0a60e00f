using System.Runtime.Serialization;

namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// An applied value that is an amount of money; the serializer knows it as a subtype of
	/// IfcAppliedValue and it adds no attributes of its own.
	/// </summary>
	[DataContract()]
	public class IfcMonetaryValue : IfcAppliedValue
	{
	}
}
