/*
 * Adds a surface member type and a nullable thickness to a structural member, both kept in the
 * Attributes table.
 */
using System;

using System.ComponentModel.DataAnnotations;
using System.Reflection;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralSurfaceMember : IfcStructuralMember
	{
		public IfcStructuralSurfaceTypeEnum PredefinedType 
		{
			get 
			{
				object tmpValue = Attributes["PredefinedType"];
				// An enum value or a defined member name is returned as it is. Anything else,
				// including a null entry, reads as BENDING_ELEMENT, so an unset type cannot be
				// told apart from one set to that value.
				if (tmpValue is string && !string.IsNullOrEmpty((string)tmpValue) && Enum.IsDefined(typeof(IfcStructuralSurfaceTypeEnum), tmpValue))
					return (IfcStructuralSurfaceTypeEnum)Enum.Parse(typeof(IfcStructuralSurfaceTypeEnum), (string)tmpValue);
				else if (tmpValue is IfcStructuralSurfaceTypeEnum)
					return (IfcStructuralSurfaceTypeEnum)tmpValue;
				else
					return IfcStructuralSurfaceTypeEnum.BENDING_ELEMENT;
			}
			set { SetAttribute("PredefinedType", value); }
		}
		public IfcPositiveLengthMeasure Thickness
		{
			get
			{
				return (IfcPositiveLengthMeasure)(Double?)Attributes["Thickness"];
			}
			set
			{
				SetAttribute("Thickness", (Double?)value);
			}
		}
	}
} // Namespace
