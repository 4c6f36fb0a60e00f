/*
 * Adds a sensor type's PredefinedType to a distribution control element type, reading and writing
 * it in the Attributes map.
 */
using Ifc.Base;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSensorType : IfcDistributionControlElementType
    {
	public IfcSensorTypeEnum PredefinedType {
        	get{
        		object e = this.Attributes["PredefinedType"];
        		// Parses only strings that name a defined member. Anything else that is not
        		// already the enum gives CO2SENSOR.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcSensorTypeEnum), e))
        		{
        			return (IfcSensorTypeEnum) System.Enum.Parse(typeof(IfcSensorTypeEnum), (string)e);
        		}
        		if (e is IfcSensorTypeEnum)
        		{
        			return (IfcSensorTypeEnum)e;
        		}
        		return IfcSensorTypeEnum.CO2SENSOR;
        	}
        	set{
        	    this.SetAttribute<IfcSensorTypeEnum>("PredefinedType", value);
        	}
        }

    }
}
