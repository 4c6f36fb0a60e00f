/*
 * Exposes an evaporator type's PredefinedType enum, accepting either a stored member-name string
 * or a stored enum value.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcEvaporatorType : IfcEnergyConversionDeviceType
    {

        public IfcEvaporatorTypeEnum PredefinedType
        {
            get
            {
                object value = this.Attributes["PredefinedType"];
                if (((value is string) 
                            && (string.IsNullOrEmpty(((string)(value))) == false)
                            && (Enum.IsDefined(typeof(IfcEvaporatorTypeEnum), value) == true)))
                {
                    return ((IfcEvaporatorTypeEnum)(Enum.Parse(typeof(IfcEvaporatorTypeEnum), ((string)(value)))));
                }
                else
                {
                    if ((value is IfcEvaporatorTypeEnum))
                    {
                        return ((IfcEvaporatorTypeEnum)(value));
                    }
                    else
                    {
                        // Reached when the stored value is null, empty, not an exact member name,
                        // or of another type. Such a value is reported as this member, not as an
                        // error.
                        return IfcEvaporatorTypeEnum.DIRECTEXPANSIONSHELLANDTUBE;
                    }
                }
            }
            set
            {
                this.SetAttribute("PredefinedType", value);
            }
        }
    }
}
