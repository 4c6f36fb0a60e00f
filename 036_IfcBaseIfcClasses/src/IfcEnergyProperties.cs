/*
 * Describes an energy sequence as an optional enum plus a user-defined label, both kept in the
 * Attributes dictionary.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcEnergyProperties : IfcPropertySetDefinition
    {

        public System.Nullable<IfcEnergySequenceEnum> EnergySequence
        {
            get
            {
                object value = this.Attributes["EnergySequence"];
                // Only an exact, case-sensitive member name parses here. An empty string, null or
                // an unknown name falls through to the enum check and then to null.
                if (((value is string) 
                            && (string.IsNullOrEmpty(((string)(value))) == false)
                            && (Enum.IsDefined(typeof(IfcEnergySequenceEnum), value) == true)))
                {
                    return ((System.Nullable<IfcEnergySequenceEnum>)(((IfcEnergySequenceEnum)(Enum.Parse(typeof(IfcEnergySequenceEnum), ((string)(value)))))));
                }
                else
                {
                    if ((value is IfcEnergySequenceEnum))
                    {
                        return ((IfcEnergySequenceEnum)(value));
                    }
                    else
                    {
                        // Returning null instead of a member lets callers see that no usable
                        // sequence was stored. UserDefinedEnergySequence is a separate free-text
                        // value, and this class enforces no link between it and the enum.
                        return default(System.Nullable<IfcEnergySequenceEnum>);
                    }
                }
            }
            set
            {
                this.SetAttribute("EnergySequence", value);
            }
        }

        public IfcLabel UserDefinedEnergySequence
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["UserDefinedEnergySequence"]))));
            }
            set
            {
                this.SetAttribute("UserDefinedEnergySequence", ((string)(value)));
            }
        }
    }
}
