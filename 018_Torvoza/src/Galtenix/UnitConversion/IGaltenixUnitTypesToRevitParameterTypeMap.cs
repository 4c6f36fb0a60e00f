/*
 * Converts a UnitTypes value into the matching Revit ParameterType.
 */
using Autodesk.Revit.DB;
using Infrastructure.Units;

namespace Galtenix.UnitConversion
{
    public interface IGaltenixUnitTypesToRevitParameterTypeMap
    {
        ParameterType ConvertGaltenixUnitTypeToRevitParameterType(UnitTypes unitType);
    }
}
