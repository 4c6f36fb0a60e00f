/*
 * Holds a service life factor's PredefinedType as an attribute of a property set definition,
 * converting between stored strings and the enum.
 */
using Ifc.Base;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcServiceLifeFactor : IfcPropertySetDefinition
    {
	public IfcServiceLifeFactorTypeEnum PredefinedType {
        	get{
        		object e = this.Attributes["PredefinedType"];
        		// A string becomes the enum only when it matches a member name exactly, case
        		// included. Otherwise, unless the value is already the enum, A_QUALITYOFCOMPONENTS
        		// is returned.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcServiceLifeFactorTypeEnum), e))
        		{
        			return (IfcServiceLifeFactorTypeEnum) System.Enum.Parse(typeof(IfcServiceLifeFactorTypeEnum), (string)e);
        		}
        		if (e is IfcServiceLifeFactorTypeEnum)
        		{
        			return (IfcServiceLifeFactorTypeEnum)e;
        		}
        		return IfcServiceLifeFactorTypeEnum.A_QUALITYOFCOMPONENTS;
        	}
        	set{
        	    this.SetAttribute<IfcServiceLifeFactorTypeEnum>("PredefinedType", value);
        	}
        }

    }
}
