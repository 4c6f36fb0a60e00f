using Autodesk.Revit.DB;
using Infrastructure.Units;

namespace Galtenix.UnitConversion
{
    public interface IGaltenixUnitTypesToRevitDisplayUnitTypeMap
    {
        /// <summary>
        /// Maps a Galtenix unit type to the Revit display unit used to show values.
        /// </summary>
        DisplayUnitType ConvertGaltenixUnitTypeToRevitDisplayUnitType(UnitTypes unitType);
    }
}
