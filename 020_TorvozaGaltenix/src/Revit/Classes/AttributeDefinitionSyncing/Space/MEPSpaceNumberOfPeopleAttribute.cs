/*
 * Exposes the number of people in a Revit MEP space as a custom attribute in the analysis results
 * group. The value is read and written as a plain double, with no unit conversion.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space
{
  class MEPSpaceNumberOfPeopleAttribute : AbstractCustomAttributeDefinition
  {
    public MEPSpaceNumberOfPeopleAttribute() : base("NumberOfPeople",
      Language.Language.GetLang("LANG_NUMBER_OF_PEOPLE"),
      LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYSIS_RESULTS), false)
    {

    }

    public override ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
    {
      return new ElementValue(((Autodesk.Revit.DB.Mechanical.Space)fromObject).NumberofPeople);
    }

    public override bool SetValueTo(object toObject, ElementValue value)
    {
      var valueAsDouble = System.Convert.ToDouble(value.Value);
      var theSpace = (Autodesk.Revit.DB.Mechanical.Space)toObject;
      // The occupancy unit is switched to number of people before the count is assigned. This
      // mirrors the area-per-person attribute, which sets its own unit. The method then always
      // returns true.
      theSpace.OccupancyUnit = OccupancyUnit.NumberofPeople;
      theSpace.NumberofPeople = valueAsDouble;
      return true;
    }
  }
}
