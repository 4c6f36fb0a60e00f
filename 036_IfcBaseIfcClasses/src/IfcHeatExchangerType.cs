/*
 * Exposes a heat exchanger type's PredefinedType as a typed enum, reading it from the shared
 * Attributes store and writing it back through SetAttribute.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcHeatExchangerType : IfcEnergyConversionDeviceType
    {

        public IfcHeatExchangerTypeEnum PredefinedType
        {
            get
            {
                object val = Attributes["PredefinedType"];
                // Only names that match a defined member parse; anything else, including null,
                // falls back.
                if ((val is string) && !string.IsNullOrEmpty((string)val) && (System.Enum.IsDefined(typeof(IfcHeatExchangerTypeEnum), val)))
                {
                    // Enum.Parse cannot fail here: IsDefined has already matched the exact,
                    // case-sensitive member name, so a numeric string or a wrongly cased name
                    // never gets this far.
                    return ((IfcHeatExchangerTypeEnum)System.Enum.Parse(typeof(IfcHeatExchangerTypeEnum), (string)val));
                } 
                else if (val is IfcHeatExchangerTypeEnum)
                {
                    return ((IfcHeatExchangerTypeEnum)val);
                } else return IfcHeatExchangerTypeEnum.PLATE;
            }
            set
            {
                this.SetAttribute<IfcHeatExchangerTypeEnum>("PredefinedType", value);
            }
        }

    }


}
