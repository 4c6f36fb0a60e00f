/*
 * Lamp type whose only own attribute, PredefinedType, is kept in the shared Attributes table and
 * read back as an IfcLampTypeEnum.
 */
namespace Ifc.Base.IfcClasses
{
	using System;

	public class IfcLampType : IfcFlowTerminalType
	{

		#region Attributes
		public IfcLampTypeEnum PredefinedType // : IfcLampTypeEnum
		{
			get
			{
				object val = Attributes["PredefinedType"];

				// A string is accepted only if it exactly names a member. Anything else falls to
				// COMPACTFLUORESCENT below, including null, an empty string, a misspelt name or
				// another type.
				if((val is string) && (!string.IsNullOrEmpty((string)val)) && Enum.IsDefined(typeof(IfcLampTypeEnum), val))
					return (IfcLampTypeEnum)Enum.Parse(typeof(IfcLampTypeEnum), (string) val);
				else if(val is IfcLampTypeEnum)
					return (IfcLampTypeEnum)val;

				return IfcLampTypeEnum.COMPACTFLUORESCENT;
			}
			set 
			{ 
				SetAttribute<IfcLampTypeEnum>("PredefinedType", value);
			}
		}

		#endregion Attributes

		public IfcLampType():base()
		{
				
		}
	} 
}
