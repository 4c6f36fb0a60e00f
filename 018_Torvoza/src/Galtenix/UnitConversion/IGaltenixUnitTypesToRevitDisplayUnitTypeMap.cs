/*
 * Converts a UnitTypes value into the Revit DisplayUnitType that Revit displays values in.
 */
using Autodesk.Revit.DB;
using Infrastructure.Units;

namespace Galtenix.UnitConversion
{
    public interface IGaltenixUnitTypesToRevitDisplayUnitTypeMap
    {
        DisplayUnitType ConvertGaltenixUnitTypeToRevitDisplayUnitType(UnitTypes unitType);
    }
}
