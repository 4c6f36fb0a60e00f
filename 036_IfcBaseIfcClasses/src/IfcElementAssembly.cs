/*
 * Exposes an element assembly's placement and predefined type as enums decoded from the Attributes
 * dictionary. Each getter accepts either a string holding an exact enum member name or an already
 * typed enum value, and uses a fallback when the stored value is neither. The setters store the
 * enum value itself, which the getter's second branch reads back unchanged.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcElementAssembly : IfcElement
    {

        /// <summary>
        /// Nullable, so an empty, unrecognised or null stored value reads as null, and assigning
        /// null stores null.
        /// </summary>
        public System.Nullable<IfcAssemblyPlaceEnum> AssemblyPlace
        {
            get
            {
                object value = this.Attributes["AssemblyPlace"];
                // Enum.IsDefined compares a string against member names case-sensitively. A
                // lowercase spelling of a valid member therefore skips the parse and ends in the
                // fallback.
                if (((value is string) 
                            && (string.IsNullOrEmpty(((string)(value))) == false)
                            && (Enum.IsDefined(typeof(IfcAssemblyPlaceEnum), value) == true)))
                {
                    return ((System.Nullable<IfcAssemblyPlaceEnum>)(((IfcAssemblyPlaceEnum)(Enum.Parse(typeof(IfcAssemblyPlaceEnum), ((string)(value)))))));
                }
                else
                {
                    if ((value is IfcAssemblyPlaceEnum))
                    {
                        return ((IfcAssemblyPlaceEnum)(value));
                    }
                    else
                    {
                        return default(System.Nullable<IfcAssemblyPlaceEnum>);
                    }
                }
            }
            set
            {
                this.SetAttribute("AssemblyPlace", value);
            }
        }

        public IfcElementAssemblyTypeEnum PredefinedType
        {
            get
            {
                object value = this.Attributes["PredefinedType"];
                if (((value is string) 
                            && (string.IsNullOrEmpty(((string)(value))) == false)
                            && (Enum.IsDefined(typeof(IfcElementAssemblyTypeEnum), value) == true)))
                {
                    return ((IfcElementAssemblyTypeEnum)(Enum.Parse(typeof(IfcElementAssemblyTypeEnum), ((string)(value)))));
                }
                else
                {
                    if ((value is IfcElementAssemblyTypeEnum))
                    {
                        return ((IfcElementAssemblyTypeEnum)(value));
                    }
                    else
                    {
                        // PredefinedType is not nullable, so an unusable stored value reads as
                        // ACCESSORY_ASSEMBLY instead of null. A caller cannot tell that fallback
                        // from a genuinely stored ACCESSORY_ASSEMBLY.
                        return IfcElementAssemblyTypeEnum.ACCESSORY_ASSEMBLY;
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
