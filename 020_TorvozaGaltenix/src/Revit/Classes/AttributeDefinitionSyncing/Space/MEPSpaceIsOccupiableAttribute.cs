/*
 * Reads and writes whether a Revit MEP space counts as occupied. Reading returns the space's
 * Occupiable flag as is, while writing goes through the built-in occupied parameter.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space
{
  class MEPSpaceIsOccupiableAttribute : AbstractCustomAttributeDefinition
  {
    public override ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
    {
      return new ElementValue(((Autodesk.Revit.DB.Mechanical.Space)fromObject).Occupiable);
    }

    public override bool SetValueTo(object toObject, ElementValue value)
    {
      var valueAsBool = System.Convert.ToBoolean(value.Value);
      // The parameter is set as an integer, so true becomes 1 and false becomes 0. After the write
      // the method always returns true.
      var valueAsInt = valueAsBool ? 1 : 0;
      var theSpace = (Autodesk.Revit.DB.Mechanical.Space)toObject;
      theSpace.get_Parameter(BuiltInParameter.SPACE_COUNTS_AS_OCCUPIED_OR_UNOCCUPIED).Set(valueAsInt);
      return true;
    }
  }
}
