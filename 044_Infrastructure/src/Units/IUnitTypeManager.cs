using System.Collections.Generic;

namespace Infrastructure.Units
{
    public interface IUnitTypeManager
    {
        /// <summary>The symbol, base type and conversion factor of a unit; null when the loader gave none.</summary>
        UnitTypeInfo GetUnitTypeInfo(UnitTypes unitType);
    }

    /// <summary>Reads the units the program knows (the data_type table).</summary>
    public interface IUnitTypeInfoLoader
    {
        IEnumerable<UnitTypeInfo> Load();
    }

    /// <summary>The quantity a unit measures; UnitTypeManager.IsOfKind maps each to its block of UnitTypes values.</summary>
    public enum UnitKind
    {
        Lengthunit,
        Areaunit,
        Volumeunit,
        Timeunit,
        Massunit,
        /// <summary>Counted pieces (data_type id 71).</summary>
        Number,
        // Other names the callers use for the same kinds:
        Length = Lengthunit,
        Area = Areaunit,
        Volume = Volumeunit,
        Time = Timeunit,
        Weight = Massunit
    }

    /// <summary>
    /// The units, numbered in blocks of ten per quantity (1-9 length, 10-19 area, 20-29 volume),
    /// the numbers being the ids of the data_type table.
    /// </summary>
    public enum UnitTypes
    {
        Undefined = 0,
        NotDefined = Undefined,
        Meters = 1,
        Feet = 4,
        SquareMeters = 10,
        SquareFeet = 11,
        CubicMeters = 20,
        CubicFeet = 22
    }
}
