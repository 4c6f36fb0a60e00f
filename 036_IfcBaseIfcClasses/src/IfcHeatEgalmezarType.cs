namespace Ifc.Base.IfcClasses
{
    public class IfcHeatEgalmezarType : IfcEnergyConversionDeviceType
    {

        public IfcHeatEgalmezarTypeEnum PredefinedType
        {
            get
            {
                object val = Attributes["PredefinedType"];
                // Only names that match a defined member parse; anything else, including null,
                // falls back.
                if ((val is string) && !string.IsNullOrEmpty((string)val) && (System.Enum.IsDefined(typeof(IfcHeatEgalmezarTypeEnum), val)))
                {
                    return ((IfcHeatEgalmezarTypeEnum)System.Enum.Parse(typeof(IfcHeatEgalmezarTypeEnum), (string)val));
                } 
                else if (val is IfcHeatEgalmezarTypeEnum)
                {
                    return ((IfcHeatEgalmezarTypeEnum)val);
                } else return IfcHeatEgalmezarTypeEnum.PLATE;
            }
            set
            {
                this.SetAttribute<IfcHeatEgalmezarTypeEnum>("PredefinedType", value);
            }
        }

    }


}
