/*
 * Exposes a predefined type read from the Attributes store.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public class IfcTransformerType : IfcEnergyConversionDeviceType
	{
		//attributes
		public IfcTransformerTypeEnum PredefinedType
		{
			get 
			{
				object test = Attributes["PredefinedType"];
				// Text parses only on an exact, case-sensitive name match. Otherwise a boxed enum
				// is unwrapped, and anything else returns CURRENT.
				if (test is string && !string.IsNullOrEmpty((string)test) && Enum.IsDefined(typeof(IfcTransformerTypeEnum),test))
					return (IfcTransformerTypeEnum)Enum.Parse(typeof(IfcTransformerTypeEnum), (string)test);
				if (test is IfcTransformerTypeEnum)
					return (IfcTransformerTypeEnum)test;
				return IfcTransformerTypeEnum.CURRENT; 			
			}
			set {  this.SetAttribute("PredefinedType", value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
