/*
 * Gives the painted area of a material on an element, converted into the unit type the caller
 * requests. It differs from the plain material area only by its key, its label and UsePaint.
 */
using Autodesk.Revit.DB;

using Galtenix.UnitConversion;

using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Material
{
    public class MaterialPaintAreaAttributeDefinition : MaterialQuantityAttributeDefinition
    {
        private readonly IRevitUnitConverter revitUnitConverter;

        public MaterialPaintAreaAttributeDefinition(IRevitUnitConverter revitUnitConverter) : base(@"material_paint_area", Language.Language.GetLang("LANG_PAINT_AREA"))
        {
            this.revitUnitConverter = revitUnitConverter;
            this.LabelDescription = Language.Language.GetLang("LANG_AREA_SUM_OF_THE_MATERIAL_FOR_ALL_ELEMENTS_IN_THE_CURRENT_MODEL");
        }

        public override bool UsePaint
        {
            get
            {
                return true;
            }
        }

        protected override double GetMaterialQuantity(Element element, global::Autodesk.Revit.DB.Material material, Infrastructure.Units.UnitTypes unitTypeToGetValueAs)
        {
            // Because UsePaint is true, GetMaterialArea measures the material as applied paint.
            // The Revit internal area is then converted to unitTypeToGetValueAs, and its Value is
            // cast to double.
            return (double)this.revitUnitConverter.ConvertValue(element.GetMaterialArea(material.Id, this.UsePaint), unitTypeToGetValueAs).Value;
        }
    }
}
