using System.Linq;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// A type identifies the commonly shared occurrence information of the occurrences grouped by that type. The ‹IfcDistributionControlElementType› groups set of elements as a named (i.e. <br />IfcElementType.ElementType) object type that provides typical manufacturer and model information, commonly shared occurrence information.<br />&nbsp;<blockquote><br />NOTE:  Earlier versions of IFC (before IFC4) have utilized defined types to provide type – product information. The defined type select at that time (“IfcDistributionControlElementTypeEnum”) has been abandoned in favor of class inheritance.<br />&nbsp;<br />An instantiatable inherited class, subclass of IfcDistributionControlElementType is provided for IfcDistributionControlElement, namely IfcFlowControllerType. IfcRoundDuctType, IfcCableType and IfcAirTerminalBoxType are inherited from IfcFlowControllerType (as per change request CR055). All other subclasses of IfcDistributionControlElementType are now defined as abstract.</blockquote>
	/// </summary>
	public abstract class IfcDistributionControlElementType : IfcDistributionElementType
	{
		/// <summary>
		/// Protected constructor with an abstract class: only subclasses can be created.
		/// </summary>
		protected IfcDistributionControlElementType()
		{
		}
	}
}
