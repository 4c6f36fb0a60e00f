/*
 * Gives the area of a material on an element, without counting paint, converted into the unit type
 * the caller requests.
 */
using Autodesk.Revit.DB;

using Galtenix.UnitConversion;

using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Material
{
    public class MaterialAreaAttributeDefinition : MaterialQuantityAttributeDefinition
    {
        private readonly IRevitUnitConverter revitUnitConverter;

        public MaterialAreaAttributeDefinition(IRevitUnitConverter revitUnitConverter) : base(@"material_area", Language.Language.GetLang("LANG_AREA"))
        {
            this.revitUnitConverter = revitUnitConverter;
            this.LabelDescription = Language.Language.GetLang("LANG_AREA_SUM_OF_THE_MATERIAL_FOR_ALL_ELEMENTS_IN_THE_CURRENT_MODEL");
        }

        public override bool UsePaint
        {
            get { return false; }
        }

        protected override double GetMaterialQuantity(Element element, global::Autodesk.Revit.DB.Material material, Infrastructure.Units.UnitTypes unitTypeToGetValueAs)
        {
            // GetMaterialArea receives UsePaint, which is false here, and returns Revit internal
            // units. The converter turns that value into unitTypeToGetValueAs before Value is cast
            // to double.
            return (double)this.revitUnitConverter.ConvertValue(element.GetMaterialArea(material.Id, this.UsePaint), unitTypeToGetValueAs).Value;
        }
    }
}
