using System;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFilterType
	public class IfcFilterType : IfcFlowTreatmentDeviceType
	{
		/// <summary>
		/// Accepts either a member name stored as a string or a value already of the enum type.
		/// </summary>
		public IfcFilterTypeEnum PredefinedType
		{
			get	
			{
				object value = Attributes["PredefinedType"];
				// Enum.IsDefined on a string is case-sensitive, so names in a different case fall
				// through to the default.
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcFilterTypeEnum), (string)value))
					return (IfcFilterTypeEnum)Enum.Parse(typeof(IfcFilterTypeEnum), (string)value);
				if(value is IfcFilterTypeEnum)
					return (IfcFilterTypeEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcFilterTypeEnum.AIRPARTICLEFILTER;
			}
			set	
			{
				SetAttribute("PredefinedType",value);
			}
		}
	}
}
