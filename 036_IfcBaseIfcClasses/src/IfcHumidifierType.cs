/*
 * Exposes a humidifier type's predefined type, stored in the Attributes table either as an enum
 * value or as its exact member name. Anything else reads back as STEAMINJECTION, including null,
 * an empty string, a differently cased name or a boxed integer.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcHumidifierType : IfcEnergyConversionDeviceType
    {

        public IfcHumidifierTypeEnum PredefinedType
        {
            get
            {
                object val = Attributes["PredefinedType"];
                if ((val is string) && !string.IsNullOrEmpty((string)val) && (System.Enum.IsDefined(typeof(IfcHumidifierTypeEnum), val)))
                {
                    return ((IfcHumidifierTypeEnum)System.Enum.Parse(typeof(IfcHumidifierTypeEnum), (string)val));
                } 
                else if (val is IfcHumidifierTypeEnum)
                {
                    return ((IfcHumidifierTypeEnum)val);
                } else return IfcHumidifierTypeEnum.STEAMINJECTION;
            }
            set
            {
                this.SetAttribute<IfcHumidifierTypeEnum>("PredefinedType", value);
            }
        }

    }


}
