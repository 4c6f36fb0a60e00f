using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// A type identifies the commonly shared occurrence information of the occurrences grouped by that type. The ‹IfcFlowElementType› groups set of elements as a named (i.e. <br />IfcElementType.ElementType) object type that provides typical manufacturer and model information, commonly shared occurrence information.<br />&nbsp;<blockquote><br />NOTE:  Earlier versions of IFC (before IFC4) have utilized defined types to provide type – product information. The defined type select at that time (“IfcDistributionFlowElementTypeEnum”) has been abandoned in favor of class inheritance.<br />&nbsp;<br />One instantiatable inherited classes, subclass of IfcDistributionFlowElementType has been provided, IfcDuctSegmentType (as per change request CR055). All other subclasses of IfcDistributionFlowElementType are defined as abstract.</blockquote>
	/// </summary>
	public abstract class IfcDistributionFlowElementType : IfcDistributionElementType
	{
		/// <summary>
		/// Abstract with a protected constructor, so only concrete subtypes exist.
		/// </summary>
		protected IfcDistributionFlowElementType()
		{
		}
	}
}
