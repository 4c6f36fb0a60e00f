/*
 * Light fixture type that stores PredefinedType in the Attributes table, accepting either an enum
 * value or the exact member name as a string.
 */
namespace Ifc.Base.IfcClasses
{
	using System;

	public class IfcLightFixtureType : IfcFlowTerminalType
	{

		#region Attributes
		public IfcLightFixtureTypeEnum PredefinedType // : IfcLightFixtureTypeEnum
		{
			get
			{
				object val = Attributes["PredefinedType"];

				if((val is string) && (!string.IsNullOrEmpty((string)val)) && Enum.IsDefined(typeof(IfcLightFixtureTypeEnum), val))
					return (IfcLightFixtureTypeEnum)Enum.Parse(typeof(IfcLightFixtureTypeEnum), (string) val);
				else if(val is IfcLightFixtureTypeEnum)
					return (IfcLightFixtureTypeEnum)val;

				// Reached for null, empty, unknown-name or other-typed values, so an unset
				// attribute reads as POINTSOURCE rather than throwing.
				return IfcLightFixtureTypeEnum.POINTSOURCE;
			}
			set 
			{ 
				SetAttribute<IfcLightFixtureTypeEnum>("PredefinedType", value);
			}
		}

		#endregion Attributes

		public IfcLightFixtureType():base()
		{
				
		}
	} 
}
