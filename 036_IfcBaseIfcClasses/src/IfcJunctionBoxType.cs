/*
 * Exposes a junction box type's predefined type, stored in the Attributes table as an enum value
 * or its exact member name. Null, an empty string, a mismatched name or a value of another type
 * all read back as USERDEFINED.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcJunctionBoxType : IfcFlowFittingType
    {

        public IfcJunctionBoxTypeEnum PredefinedType
        {
            get
            {
                object val = Attributes["PredefinedType"];
                if ((val is string) && !string.IsNullOrEmpty((string)val) && (System.Enum.IsDefined(typeof(IfcJunctionBoxTypeEnum), val)))
                {
                    return ((IfcJunctionBoxTypeEnum)System.Enum.Parse(typeof(IfcJunctionBoxTypeEnum), (string)val));
                } 
                else if (val is IfcJunctionBoxTypeEnum)
                {
                    return ((IfcJunctionBoxTypeEnum)val);
                } else return IfcJunctionBoxTypeEnum.USERDEFINED;
            }
            set
            {
                this.SetAttribute<IfcJunctionBoxTypeEnum>("PredefinedType", value);
            }
        }

    }


}
