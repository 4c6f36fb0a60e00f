/*
 * Adds a space heater type's PredefinedType, kept in the Attributes map, to an energy conversion
 * device type.
 */
using Ifc.Base;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSpaceHeaterType : IfcEnergyConversionDeviceType
    {
	public IfcSpaceHeaterTypeEnum PredefinedType {
        	get{
        		object e = this.Attributes["PredefinedType"];
        		// Only member-name strings are parsed. Other values that are not already the enum
        		// read as SECTIONALRADIATOR.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcSpaceHeaterTypeEnum), e))
        		{
        			return (IfcSpaceHeaterTypeEnum) System.Enum.Parse(typeof(IfcSpaceHeaterTypeEnum), (string)e);
        		}
        		if (e is IfcSpaceHeaterTypeEnum)
        		{
        			return (IfcSpaceHeaterTypeEnum)e;
        		}
        		return IfcSpaceHeaterTypeEnum.SECTIONALRADIATOR;
        	}
        	set{
        	    this.SetAttribute<IfcSpaceHeaterTypeEnum>("PredefinedType", value);
        	}
        }

    }
}
