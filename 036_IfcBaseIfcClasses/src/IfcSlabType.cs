/*
 * Holds a slab type's PredefinedType in the Attributes map, with a non-null default.
 */
using Ifc.Base;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSlabType : IfcBuildingElementType
    {
	public IfcSlabTypeEnum PredefinedType {
        	get{
        		object e = this.Attributes["PredefinedType"];
        		// Parses a string only when it names a defined member. Otherwise, unless the value
        		// is already the enum, FLOOR is returned, so a missing value reads the same as an
        		// explicit FLOOR.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcSlabTypeEnum), e))
        		{
        			return (IfcSlabTypeEnum) System.Enum.Parse(typeof(IfcSlabTypeEnum), (string)e);
        		}
        		if (e is IfcSlabTypeEnum)
        		{
        			return (IfcSlabTypeEnum)e;
        		}
        		return IfcSlabTypeEnum.FLOOR;
        	}
        	set{
        	    this.SetAttribute<IfcSlabTypeEnum>("PredefinedType", value);
        	}
        }

    }
}
