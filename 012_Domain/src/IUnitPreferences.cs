/*
 * Reports the unit types currently chosen for area, length and volume.
 */
using Infrastructure.Units;

namespace Domain
{
    public interface IUnitPreferences
    {
        UnitTypes GetCurrentAreaUnitType();
        UnitTypes GetCurrentLengthUnitType();
        UnitTypes GetCurrentVolumeUnitType();
    }
}
