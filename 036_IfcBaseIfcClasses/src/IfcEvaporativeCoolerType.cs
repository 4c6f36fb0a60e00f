/*
 * Exposes an evaporative cooler type's PredefinedType enum, decoded from either a stored
 * member-name string or a stored enum value.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcEvaporativeCoolerType : IfcEnergyConversionDeviceType
    {

        public IfcEvaporativeCoolerTypeEnum PredefinedType
        {
            get
            {
                object value = this.Attributes["PredefinedType"];
                if (((value is string) 
                            && (string.IsNullOrEmpty(((string)(value))) == false)
                            && (Enum.IsDefined(typeof(IfcEvaporativeCoolerTypeEnum), value) == true)))
                {
                    return ((IfcEvaporativeCoolerTypeEnum)(Enum.Parse(typeof(IfcEvaporativeCoolerTypeEnum), ((string)(value)))));
                }
                else
                {
                    if ((value is IfcEvaporativeCoolerTypeEnum))
                    {
                        return ((IfcEvaporativeCoolerTypeEnum)(value));
                    }
                    else
                    {
                        // Fallback for null, empty or wrongly typed values. For example, a
                        // lowercase copy of a valid member name fails the case-sensitive IsDefined
                        // check and reads as this member.
                        return IfcEvaporativeCoolerTypeEnum.DIRECTEVAPORATIVERANDOMMEDIAAIRCOOLER;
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
