using System;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFooting
	public class IfcFooting : IfcBuildingElement
	{
		/// <summary>
		/// Accepts a defined name or an enum value; anything else reads as the fixed default.
		/// </summary>
		public IfcFootingTypeEnum PredefinedType
		{
			get	
			{
				object value = Attributes["PredefinedType"];
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcFootingTypeEnum), (string)value))
					return (IfcFootingTypeEnum)Enum.Parse(typeof(IfcFootingTypeEnum), (string)value);
				if(value is IfcFootingTypeEnum)
					return (IfcFootingTypeEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcFootingTypeEnum.FOOTING_BEAM;
			}
			set	
			{
				SetAttribute("PredefinedType",value);
			}
		}
	}
}
