using Autodesk.Revit.DB;
using Infrastructure.Units;

namespace Galtenix.UnitConversion
{
    public interface IGaltenixUnitTypesToRevitParameterTypeMap
    {
        /// <summary>
        /// Maps a Galtenix unit type to the Revit parameter type used when a parameter is created.
        /// </summary>
        ParameterType ConvertGaltenixUnitTypeToRevitParameterType(UnitTypes unitType);
    }
}
