using System;
using System.Reflection;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcPort
	/// </summary>
	public class IfcDistributionPort : IfcPort
	{
		/// <summary>
		/// Instance attribute: FlowDirection
		/// Specifies the direction of flow through the distribution port.
		/// </summary>
		public IfcFlowDirectionEnum? FlowDirection
		{
			get
			{
				object val = Attributes["FlowDirection"];
				// Unlike the non-nullable enums here, an unset or unrecognised FlowDirection reads
				// as null instead of a default member.
				if ((val is string)&&!string.IsNullOrEmpty((string)val)&&Enum.IsDefined(typeof(IfcFlowDirectionEnum),val))
				    return ((IfcFlowDirectionEnum)Enum.Parse(typeof(IfcFlowDirectionEnum),(string)val));
				else if (val is IfcFlowDirectionEnum) return (IfcFlowDirectionEnum)val;
				else return null;
			}
			set
			{
				SetAttribute<IfcFlowDirectionEnum?>("FlowDirection",value);
			}
		}
	}
}
