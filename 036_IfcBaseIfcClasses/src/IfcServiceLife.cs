/*
 * Stores a service life's kind and duration in the Attributes map of a control object, with no row
 * loading of its own.
 */
using Ifc.Base;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcServiceLife : IfcControl
    {
	public IfcServiceLifeTypeEnum ServiceLifeType {
        	get{
        		object e = this.Attributes["ServiceLifeType"];
        		// An unset, empty or unmatched value reads as ACTUALSERVICELIFE.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcServiceLifeTypeEnum), e))
        		{
        			return (IfcServiceLifeTypeEnum) System.Enum.Parse(typeof(IfcServiceLifeTypeEnum), (string)e);
        		}
        		if (e is IfcServiceLifeTypeEnum)
        		{
        			return (IfcServiceLifeTypeEnum)e;
        		}
        		return IfcServiceLifeTypeEnum.ACTUALSERVICELIFE;
        	}
        	set{
        	    this.SetAttribute<IfcServiceLifeTypeEnum>("ServiceLifeType", value);
        	}
        }
	public IfcTimeMeasure ServiceLifeDuration {
        	get{
        		// The stored value must be null or a boxed double; any other type throws at the
        		// unbox.
        		return (IfcTimeMeasure) (double?) this.Attributes["ServiceLifeDuration"];
        	}
        	set{
        	    this.SetAttribute<double?>("ServiceLifeDuration", (double?)value);
        	}
        }

    }
}
