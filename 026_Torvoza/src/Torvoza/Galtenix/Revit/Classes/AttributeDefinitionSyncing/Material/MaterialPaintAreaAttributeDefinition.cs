/*
 * Defines two material quantity attributes that read how much area a material covers on a Revit
 * element and return it in a requested unit. Both pass the material id and their UsePaint flag to
 * Element.GetMaterialArea, then run the raw Revit value through the injected converter. They
 * differ only in their key, their label and whether painted area is requested.
 */
using Autodesk.Revit.DB;
using Galtenix.UnitConversion;
using Infrastructure.Units;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Material
{
    using Language = Languages.Language;
    public class MaterialPaintAreaAttributeDefinition : MaterialQuantityAttributeDefinition
    {
        private readonly IRevitUnitConverter revitUnitConverter;

        public MaterialPaintAreaAttributeDefinition(IRevitUnitConverter revitUnitConverter) :
            base("material_paint_area", Language.GetLang("LANG_PAINT_AREA"))
        {
            this.revitUnitConverter = revitUnitConverter;
            LabelDescription = Language.GetLang("LANG_AREA_SUM_OF_THE_MATERIAL_FOR_ALL_ELEMENTS_IN_THE_CURRENT_MODEL");
        }

        /// <summary>
        /// Passed to GetMaterialArea as its paint flag, so this attribute measures the painted area
        /// of the material.
        /// </summary>
        public override bool UsePaint => true;

        protected override double GetMaterialQuantity(Element element, global::Autodesk.Revit.DB.Material material, UnitTypes unitTypeToGetValueAs)
        {
            // GetMaterialArea returns square feet, Revit's internal unit. The converter turns that
            // into the unit the caller asked for.
            return (double)revitUnitConverter.ConvertValue(element.GetMaterialArea(material.Id, UsePaint), unitTypeToGetValueAs).Value;
        }
    }
    public class MaterialAreaAttributeDefinition : MaterialQuantityAttributeDefinition
    {
        private readonly IRevitUnitConverter revitUnitConverter;
        public MaterialAreaAttributeDefinition(IRevitUnitConverter revitUnitConverter) :
            base("material_area", Language.GetLang("LANG_AREA"))
        {
            this.revitUnitConverter = revitUnitConverter;
            LabelDescription = Language.GetLang("LANG_AREA_SUM_OF_THE_MATERIAL_FOR_ALL_ELEMENTS_IN_THE_CURRENT_MODEL");
        }
        /// <summary>
        /// With false, GetMaterialArea measures the material's ordinary area rather than its
        /// painted area.
        /// </summary>
        public override bool UsePaint => false;
        protected override double GetMaterialQuantity(Element element, global::Autodesk.Revit.DB.Material material, UnitTypes unitTypeToGetValueAs)
        {
            return (double)revitUnitConverter.ConvertValue(element.GetMaterialArea(material.Id, UsePaint), unitTypeToGetValueAs).Value;
        }
    }
}
