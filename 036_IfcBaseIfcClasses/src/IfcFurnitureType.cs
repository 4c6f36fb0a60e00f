using System;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcAssemblyPlaceEnum = ENUMERATION OF(FACTORY, SITE, NOTDEFINED);
	
	// ENTITY IfcFurnitureType
	public class IfcFurnitureType : IfcFurnishingElementType
	{
		/// <summary>
		/// Accepts a defined name or an enum value and otherwise falls back to a fixed member.
		/// </summary>
		public IfcAssemblyPlaceEnum AssemblyPlace
		{
			get	
			{
				object value = Attributes["AssemblyPlace"];
				// The string branch is tried first; a name matches only when its case matches
				// exactly.
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcAssemblyPlaceEnum), (string)value))
					return (IfcAssemblyPlaceEnum)Enum.Parse(typeof(IfcAssemblyPlaceEnum), (string)value);
				if(value is IfcAssemblyPlaceEnum)
					return (IfcAssemblyPlaceEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcAssemblyPlaceEnum.SITE;
			}
			set	
			{
				SetAttribute("AssemblyPlace",value);
			}
		}
	}
}
