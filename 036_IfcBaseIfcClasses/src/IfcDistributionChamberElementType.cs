/*
 * Reads and writes a chamber element type's PredefinedType attribute, which the inherited
 * Attributes store may hold either as an enum member name or as an enum value.
 */
using System;
using System.Reflection;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcDistributionFlowElementType
	/// </summary>
	public class IfcDistributionChamberElementType : IfcDistributionFlowElementType
	{
		/// <summary>
		/// Instance attribute: PredefinedType
		/// class that indicates the predefined types of distribution chamber elements.
		/// </summary>
		public IfcDistributionChamberElementTypeEnum PredefinedType
		{
			get
			{
				object val = Attributes["PredefinedType"];
				// Only a non-empty string naming a defined member is parsed, so null, unknown
				// names or other types fall through to the FORMEDDUCT default instead of reaching
				// Enum.Parse.
				if ((val is string)&&!string.IsNullOrEmpty((string)val)&&Enum.IsDefined(typeof(IfcDistributionChamberElementTypeEnum),val))
				    return ((IfcDistributionChamberElementTypeEnum)Enum.Parse(typeof(IfcDistributionChamberElementTypeEnum),(string)val));
				else if (val is IfcDistributionChamberElementTypeEnum) return (IfcDistributionChamberElementTypeEnum)val;
				else return IfcDistributionChamberElementTypeEnum.FORMEDDUCT;
			}
			set
			{
				SetAttribute<IfcDistributionChamberElementTypeEnum>("PredefinedType",value);
			}
		}
	}
}
