/*
 * Supplies the volume variant of the material quantity attribute. Each matching element's volume
 * of the material is converted to the requested unit type, and the base class sums these volumes
 * across the model. UsePaint is false, so only elements built from the material count, not those
 * that carry it only as paint.
 */
using Autodesk.Revit.DB;
using Galtenix.UnitConversion;
using Infrastructure.Units;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Material
{
    using Language = Languages.Language;
    public class MaterialVolumeAttributeDefinition : MaterialQuantityAttributeDefinition
    {
        private readonly IRevitUnitConverter revitUnitConverter;

        public MaterialVolumeAttributeDefinition( IRevitUnitConverter revitUnitConverter ) : base(
            "material_volume" , Language.GetLang( "LANG_VOLUME" ) )
        {
            this.revitUnitConverter = revitUnitConverter;
            this.LabelDescription = Language.GetLang( "LANG_VOLUME_SUM_OF_THE_MATERIAL_FOR_ALL_ELEMENTS_IN_THE_CURRENT_MODEL" );
        }

        public override bool UsePaint => false;

        protected override double GetMaterialQuantity( Element element, Autodesk.Revit.DB.Material material, UnitTypes unitTypeToGetValueAs )
        {
            // GetMaterialVolume returns Revit internal units. The converter maps them to the
            // requested unit type, and its Value is cast to double for summing.
            return (double)this.revitUnitConverter.ConvertValue( element.GetMaterialVolume( material.Id ),
                unitTypeToGetValueAs ).Value;
        }
    }
}
