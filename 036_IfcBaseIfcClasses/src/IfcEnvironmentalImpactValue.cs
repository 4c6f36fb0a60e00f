/*
 * Records an applied value's environmental impact as a type label, a category enum and a
 * user-defined category label, all read from and written to the Attributes dictionary.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcEnvironmentalImpactValue : IfcAppliedValue
    {

        public IfcLabel ImpactType
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["ImpactType"]))));
            }
            set
            {
                this.SetAttribute("ImpactType", ((string)(value)));
            }
        }

        public IfcEnvironmentalImpactCategoryEnum Category
        {
            get
            {
                object value = this.Attributes["Category"];
                // Strings are accepted only when they exactly match a member name. Values stored
                // by the setter are enum values and take the second branch instead.
                if (((value is string) 
                            && (string.IsNullOrEmpty(((string)(value))) == false)
                            && (Enum.IsDefined(typeof(IfcEnvironmentalImpactCategoryEnum), value) == true)))
                {
                    return ((IfcEnvironmentalImpactCategoryEnum)(Enum.Parse(typeof(IfcEnvironmentalImpactCategoryEnum), ((string)(value)))));
                }
                else
                {
                    if ((value is IfcEnvironmentalImpactCategoryEnum))
                    {
                        return ((IfcEnvironmentalImpactCategoryEnum)(value));
                    }
                    else
                    {
                        // Category is not nullable, so null, empty or unknown stored values all
                        // read as COMBINEDVALUE. That result cannot be told apart from a
                        // COMBINEDVALUE that was actually stored.
                        return IfcEnvironmentalImpactCategoryEnum.COMBINEDVALUE;
                    }
                }
            }
            set
            {
                this.SetAttribute("Category", value);
            }
        }

        public IfcLabel UserDefinedCategory
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["UserDefinedCategory"]))));
            }
            set
            {
                this.SetAttribute("UserDefinedCategory", ((string)(value)));
            }
        }
    }
}
