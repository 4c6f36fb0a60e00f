/*
 * Exposes a fan type's PredefinedType enum. It accepts a stored member-name string or enum value
 * and otherwise reports CENTRIFUGALFORWARDCURVED.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcFanType : IfcFlowMovingDeviceType
    {

        public IfcFanTypeEnum PredefinedType
        {
            get
            {
                object value = this.Attributes["PredefinedType"];
                if (((value is string) 
                            && (string.IsNullOrEmpty(((string)(value))) == false)
                            && (Enum.IsDefined(typeof(IfcFanTypeEnum), value) == true)))
                {
                    return ((IfcFanTypeEnum)(Enum.Parse(typeof(IfcFanTypeEnum), ((string)(value)))));
                }
                else
                {
                    // Reached for values stored by the setter, which keeps enum values rather than
                    // strings. For example, after PredefinedType is assigned, the stored enum
                    // takes this branch and is returned unchanged.
                    if ((value is IfcFanTypeEnum))
                    {
                        return ((IfcFanTypeEnum)(value));
                    }
                    else
                    {
                        return IfcFanTypeEnum.CENTRIFUGALFORWARDCURVED;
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
