/*
 * Exposes a slab's optional PredefinedType, stored in the Attributes map.
 */
using Ifc.Base;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSlab : IfcBuildingElement
    {
	public IfcSlabTypeEnum? PredefinedType {
        	get{
        		object e = this.Attributes["PredefinedType"];
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcSlabTypeEnum), e))
        		{
        			return (IfcSlabTypeEnum) System.Enum.Parse(typeof(IfcSlabTypeEnum), (string)e);
        		}
        		if (e is IfcSlabTypeEnum)
        		{
        			return (IfcSlabTypeEnum)e;
        		}
        		// Unlike IfcSlabType, an unset, empty or unmatched value yields null rather than a
        		// default member. Setting null stores null.
        		return null;
        	}
        	set{
        	    this.SetAttribute<IfcSlabTypeEnum?>("PredefinedType", value);
        	}
        }

    }
}
