/*
 * Adds a projection choice to a structural action, stored in the Attributes table and read back as
 * an enum.
 */
using System;

using System.ComponentModel.DataAnnotations;
using System.Reflection;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralPlanarAction : IfcStructuralAction
	{
		public IfcProjectedOrTrueLengthEnum ProjectedOrTrue 
		{
			get 
			{
				object tmpValue = Attributes["ProjectedOrTrue"];
				// A string is parsed only if it is the exact, case-sensitive name of a defined
				// member. A null, an empty string or an unknown name such as "X" falls through to
				// PROJECTED_LENGTH.
				if (tmpValue is string && !string.IsNullOrEmpty((string)tmpValue) && Enum.IsDefined(typeof(IfcProjectedOrTrueLengthEnum), tmpValue))
					return (IfcProjectedOrTrueLengthEnum)Enum.Parse(typeof(IfcProjectedOrTrueLengthEnum), (string)tmpValue);
				else if (tmpValue is IfcProjectedOrTrueLengthEnum)
					return (IfcProjectedOrTrueLengthEnum)tmpValue;
				else
					return IfcProjectedOrTrueLengthEnum.PROJECTED_LENGTH;
			}
			set { SetAttribute("ProjectedOrTrue", value); }
		}
	}
} // Namespace
