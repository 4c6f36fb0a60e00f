/*
 * Exposes a Revit MEP space's area per person as a custom attribute in the analysis results group.
 * Values are converted through the injected unit converter in both directions.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Galtenix.UnitConversion;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space
{
  class MEPSpaceAreaPerPersonAttribute : AbstractCustomAttributeDefinition
  {
    private readonly IRevitUnitConverter unitConverter;
    public MEPSpaceAreaPerPersonAttribute(IRevitUnitConverter unitConverter) : base("AreaPerPerson",
      Language.Language.GetLang("LANG_AREA_PER_PERSON"),
      LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYSIS_RESULTS), false)
    {
      this.unitConverter = unitConverter;
    }
    public override ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
    {
      // When no request is given, the target unit falls back to Text.
      var targetUnit = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => Infrastructure.Units.UnitTypes.Text);
      return unitConverter.ConvertValue(((Autodesk.Revit.DB.Mechanical.Space)fromObject).AreaperPerson, targetUnit);
    }

    public override bool SetValueTo(object toObject, ElementValue value)
    {
      // The value passes through decimal to double and goes to the converter with its own
      // UnitType. The occupancy unit is switched to area per person before the converted value is
      // written, and the method always returns true.
      var valueAsDecimal = System.Convert.ToDecimal(value.Value);
      var actualElementValue = unitConverter.ConvertValue(System.Convert.ToDouble(valueAsDecimal),
        value.UnitType);
      var theSpace = (Autodesk.Revit.DB.Mechanical.Space)toObject;
      theSpace.OccupancyUnit = OccupancyUnit.AreaperPerson;
      theSpace.AreaperPerson = System.Convert.ToDouble(actualElementValue.Value);
      return true;
    }
  }
}
