/*
 * Declares the unit contracts and their numbering: a loader yields unit records, a manager answers
 * one record per UnitTypes value, UnitKind names the measured quantity, and UnitTypes holds the
 * stored ids. Many members of both enums are aliases that share a value with another member, so
 * they compare equal, and turning a shared value back into a name may give any one of its aliases.
 */
using System.Collections.Generic;

namespace Infrastructure.Units
{
    /// <summary>
    /// Lookup goes by the enum value, so an alias such as Millimeter asks for the same record as
    /// MilliMeters.
    /// </summary>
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
        /// <summary>
        /// The implicit values follow declaration order: Lengthunit 0, Areaunit 1, Volumeunit 2,
        /// Timeunit 3, Massunit 4, Number 5; inserting or reordering members changes them.
        /// </summary>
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
    /// The units, numbered in blocks of ten per quantity (1-9 length, 10-19 area, 20-29 volume,
    /// 40-49 time...), the numbers being the ids of the data_type table (the same numbering as
    /// 063's SybeTra.Infrastructure.Units.UnitTypes). Numbers are stored: never renumber.
    /// </summary>
    public enum UnitTypes
    {
        /// <summary>
        /// Zero is also the default of an unset field, so an uninitialised UnitTypes value reads as
        /// Undefined.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// NotDefined and the aliases below all equal zero, so testing against any one of them is
        /// testing against Undefined.
        /// </summary>
        NotDefined = Undefined,
        // No unit, as older copies of the same code name it (018/020's wall area and room height
        // definitions and RevitUtils where 026's compare with Undefined; 004's builders' fallback).
        None = Undefined,
        /// <summary>
        /// NONE and None differ only in letter case; both can exist because C# names are
        /// case-sensitive, and a case-insensitive Enum.Parse of either spelling gives zero.
        /// </summary>
        NONE = Undefined,
        NoUnit = Undefined,
        NoUnitType = Undefined,
        Unknown = Undefined,
        /// <summary>
        /// Length block: 1 to 6 here and Kilometers at 7 further down, so 8 and 9 are the free
        /// numbers.
        /// </summary>
        Meters = 1,
        CentiMeters = 2,
        MilliMeters = 3,
        Feet = 4,
        Inches = 5,
        DeciMeters = 6,

        /// <summary>
        /// Area block: 10 to 16 here, with SquareDecimeters at 17 and SquareKilometers at 18
        /// further down, so 19 is the one free number.
        /// </summary>
        SquareMeters = 10,
        SquareFeet = 11,
        SquareCentiMeters = 12,
        SquareMilliMeters = 13,
        SquareInches = 14,
        Acres = 15,
        Hectares = 16,

        /// <summary>
        /// Volume block: 20 to 28 here and Milliliters at 29, so this block has no free number.
        /// </summary>
        CubicMeters = 20,
        CubicDeciMeters = 21,
        CubicFeet = 22,
        CubicCentiMeters = 23,
        CubicMilliMeters = 24,
        Liters = 25,
        GallonsUs = 26,
        CubicInches = 27,
        CubicYards = 28,

        /// <summary>
        /// Values 30 to 38 are taken, so 39 is free.
        /// </summary>
        Pascals = 30,
        NewtonsPerSquareMeter = 31,
        KiloNewtonsPerSquareMeter = 32,
        Bars = 33,
        KiloPascals = 34,
        MegaPascals = 35,
        KiloGramsPerSquareMeter = 36,
        TonnesPerSquareMeter = 37,
        PoundsPerSquareFoot = 38,

        /// <summary>
        /// Time block: 40 to 43 taken, 44 to 49 free.
        /// </summary>
        Seconds = 40,
        Minutes = 41,
        Hours = 42,
        MilliSeconds = 43,

        Celcius = 50,
        Kelvin = 51,
        Fahrenheit = 52,

        /// <summary>
        /// Members are grouped by name, not by number: Watts is 60 but KiloWatts and its neighbours
        /// sit at 90 to 92, and likewise Volts (61, then 120 and 121) and Amperes (62, then 130 and
        /// 131), so a new number must be checked against the whole enum, not only the lines around
        /// it.
        /// </summary>
        Watts = 60,
        KiloWatts = 90,
        BritishThermalUnitsPerHour = 91,
        BritishThermalUnitsPerSecond = 92,

        Volts = 61,
        KiloVolts = 120,
        MilliVolts = 121,

        Amperes = 62,
        KiloAmperes = 130,
        MilliAmperes = 131,

        Hertz = 63,

        RelativeHumidityPercentage = 70,
        Count = 71,
        Percentage = 72,
        Currency = 73,

        /// <summary>
        /// Mass values start at 81, leaving 80 unused, and run to 85.
        /// </summary>
        Grams = 81,
        KiloGrams = 82,
        Tonnes = 83,
        Pounds = 84,
        TonnesUs = 85,

        WattsPerSquareMeterKelvin = 100,
        BritishThermalUnitsPerHourSquareFootFahrenheit = 101,

        LitersPerSecond = 111,
        CubicFeetPerMinute = 112,
        CubicMetersPerSecond = 113,
        CubicMetersPerHour = 114,
        GallonsUsPerMinute = 115,
        GallonsUsPerHour = 116,

        /// <summary>
        /// Values 140 to 143; DegreesAndMinutes below is an alias of DegreesMinutesSeconds, not a
        /// number of its own.
        /// </summary>
        DecimalDegrees = 140,
        DegreesMinutesSeconds = 141,
        Radians = 142,
        Grads = 143,

        KiloGramsPerCubicMeter = 150,
        PoundsPerCubicFoot = 151,
        PoundsPerCubicInch = 152,
        KiloNewtonsPerCubicMeter = 153,

        Newtons = 160,
        KiloNewtons = 161,

        NewtonsPerMeter = 170,
        KiloNewtonsPerMeter = 171,
        KiloGramsPerMeter = 172,
        TonnesPerMeter = 173,
        PoundsPerFoot = 174,

        NewtonMeters = 180,
        KiloNewtonMeters = 181,
        KiloGramMeters = 182,
        TonneMeters = 183,
        PoundFeet = 184,

        NewtonMetersPerMeter = 190,
        KiloNewtonMetersPerMeter = 191,
        KiloGramMetersPerMeter = 192,
        TonneMetersPerMeter = 193,
        PoundFeetPerFoot = 194,

        MetersPerSecond = 200,
        KiloMetersPerHour = 201,
        FeetPerSecond = 202,
        MilesPerHour = 203,

        MetersPerSecondSquared = 210,
        KiloMetersPerSecondSquared = 211,
        InchesPerSecondSquared = 212,
        FeetPerSecondSquared = 213,
        MilesPerSecondSquared = 214,

        Joules = 220,
        KiloJoules = 221,

        PascalsPerMeter = 230,

        WattsPerSquareMeter = 240,
        WattsPerSquareFoot = 241,
        BritishThermalUnitsPerHourSquareFoot = 242,

        Atmospheres = 250,

        PascalSeconds = 260,
        PoundsPerFootSecond = 261,
        PoundsPerFootHour = 262,

        LitersPerSecondSquareMeter = 270,
        CubicFeetPerMinuteSquareFoot = 271,

        WattsPerCubicMeter = 280,
        WattsPerCubicFoot = 281,
        BritishThermalUnitsPerHourCubicFoot = 282,

        CyclesPerSecond = 290,

        CubicFeetPerMinuteCubicFoot = 291,
        LitersPerSecondCubicMeter = 292,

        Lux = 300,
        Footcandles = 301,

        CandelasPerSquareMeter = 310,
        Footlamberts = 311,

        Lumens = 320,
        Candelas = 330,
        LumensPerWatt = 340,

        VoltAmperes = 350,
        KiloVoltAmperes = 351,

        OhmMeters = 360,

        KiloWattHours = 370,
        BritishThermalUnits = 371,

        SquareMeterKelvinPerWatt = 380,
        HourSquareFootFahrenheitPerBritishThermalUnit = 381,

        JoulesPerKelvin = 390,
        KiloJoulesPerKelvin = 391,
        BritishThermalUnitsPerFahrenheit = 392,

        WattsPerMeterKelvin = 400,
        BritishThermalUnitsPerHourFootFahrenheit = 401,

        JoulesPerGramCelcius = 410,
        JoulesPerKiloGramCelcius = 411,
        BritishThermalUnitsPerPoundFahrenheit = 412,

        JoulesPerGram = 420,
        BritishThermalUnitsPerPound = 421,

        NanoGramsPerPascalSecondSquareMeter = 430,
        GrainsPerHourSquareFootInchMercury = 431,

        // Other names the callers use for the same units:
        BtuPerFahrenheit = BritishThermalUnitsPerFahrenheit,
        BtuPerHour = BritishThermalUnitsPerHour,
        BtuPerHourCubicFoot = BritishThermalUnitsPerHourCubicFoot,
        BtuPerHourFootFahrenheit = BritishThermalUnitsPerHourFootFahrenheit,
        BtuPerHourSquareFoot = BritishThermalUnitsPerHourSquareFoot,
        BtuPerHourSquareFootFahrenheit = BritishThermalUnitsPerHourSquareFootFahrenheit,
        BtuPerPound = BritishThermalUnitsPerPound,
        BtuPerPoundFahrenheit = BritishThermalUnitsPerPoundFahrenheit,
        BtuPerSecond = BritishThermalUnitsPerSecond,
        Celsius = Celcius,
        Centimeters = CentiMeters,
        CubicCentimeters = CubicCentiMeters,
        CubicDecimeters = CubicDeciMeters,
        CubicMillimeters = CubicMilliMeters,
        Decimeters = DeciMeters,
        Degrees = DecimalDegrees,
        DegreesAndMinutes = DegreesMinutesSeconds,
        Gallons = GallonsUs,
        GallonsPerHour = GallonsUsPerHour,
        GallonsPerMinute = GallonsUsPerMinute,
        Gradians = Grads,
        HourSquareFootFahrenheitPerBtu = HourSquareFootFahrenheitPerBritishThermalUnit,
        JoulesPerGramCelsius = JoulesPerGramCelcius,
        JoulesPerKilogramCelsius = JoulesPerKiloGramCelcius,
        Kiloamperes = KiloAmperes,
        KilogramForceMeters = KiloGramMeters,
        KilogramForceMetersPerMeter = KiloGramMetersPerMeter,
        KilogramForcePerSquareMeter = KiloGramsPerSquareMeter,
        Kilograms = KiloGrams,
        KilogramsForcePerMeter = KiloGramsPerMeter,
        KilogramsForcePerSquareMeter = KiloGramsPerSquareMeter,
        KilogramsPerCubicMeter = KiloGramsPerCubicMeter,
        KilogramsPerMeter = KiloGramsPerMeter,
        Kilojoules = KiloJoules,
        KilojoulesPerKelvin = KiloJoulesPerKelvin,
        KilometersPerHour = KiloMetersPerHour,
        KilometersPerSecondSquared = KiloMetersPerSecondSquared,
        KilonewtonMeters = KiloNewtonMeters,
        KilonewtonMetersPerMeter = KiloNewtonMetersPerMeter,
        Kilonewtons = KiloNewtons,
        KilonewtonsPerCubicMeter = KiloNewtonsPerCubicMeter,
        KilonewtonsPerMeter = KiloNewtonsPerMeter,
        KilonewtonsPerSquareMeter = KiloNewtonsPerSquareMeter,
        Kilopascals = KiloPascals,
        KilovoltAmperes = KiloVoltAmperes,
        Kilovolts = KiloVolts,
        KilowattHours = KiloWattHours,
        Kilowatts = KiloWatts,
        LitersPerSecondPerSquareMeter = LitersPerSecondSquareMeter,
        Megapascals = MegaPascals,
        Milliamperes = MilliAmperes,
        Millimeters = MilliMeters,
        /// <summary>
        /// The singular and the plural spellings both resolve to MilliMeters (3).
        /// </summary>
        Millimeter = MilliMeters,
        Milliseconds = MilliSeconds,
        Millivolts = MilliVolts,
        NanogramsPerPascalSecondSquareMeter = NanoGramsPerPascalSecondSquareMeter,
        /// <summary>
        /// UnitTypes.Number equals Count (71) and is unrelated to UnitKind.Number (5); the two
        /// enums cannot be cast into each other by name.
        /// </summary>
        Number = Count,
        PoundForceFeet = PoundFeet,
        PoundForceFeetPerFoot = PoundFeetPerFoot,
        PoundsForcePerFoot = PoundsPerFoot,
        PoundsForcePerSquareFoot = PoundsPerSquareFoot,
        PoundsMassPerCubicFoot = PoundsPerCubicFoot,
        PoundsMassPerCubicInch = PoundsPerCubicInch,
        PoundsMassPerFootHour = PoundsPerFootHour,
        PoundsMassPerFootSecond = PoundsPerFootSecond,
        SquareCentimeters = SquareCentiMeters,
        SquareMillimeters = SquareMilliMeters,
        TonneForceMeters = TonneMeters,
        TonneForceMetersPerMeter = TonneMetersPerMeter,
        TonneForcePerSquareMeter = TonnesPerSquareMeter,
        TonnesForcePerMeter = TonnesPerMeter,
        TonnesForcePerSquareMeter = TonnesPerSquareMeter,
        UsTonnes = TonnesUs,

        // Units the first list lacks (Revit display units the plug-in maps); lengths, areas and
        // volumes take free numbers of their blocks, the others numbers from 500 on.
        BarDiameterCentimeters = 500,
        BarDiameterFeet = 501,
        BarDiameterInches = 502,
        BarDiameterMeters = 503,
        BarDiameterMillimeters = 504,
        Centiliters = 505,
        CentimetersPerSecondSquared = 506,
        CentimetersToTheSixth = 507,
        Centipoise = 508,
        CubicMetersPerHourPerSquareMeter = 509,
        Deciliters = 510,
        DegreesPerSecond = 511,
        FeetToTheSixth = 512,
        GramsPerCubicCentimeter = 513,
        GramsPerMeter = 514,
        GramsPerSquareMeter = 515,
        Horsepower = 516,
        JoulesPerKilogram = 517,
        JoulesPerKilogramKelvin = 518,
        KilogramsPerMillimeter = 519,
        KilogramsPerSquareMeter = 520,
        Kilohertz = 521,
        KilojoulesPerKilogram = 522,
        KilojoulesPerKilogramKelvin = 523,
        /// <summary>
        /// Kilometers, Milliliters, SquareDecimeters and SquareKilometers take block numbers (7,
        /// 29, 17, 18) while the rest take 500 and up; this list is sorted by name, so those block
        /// members sit among the 500s.
        /// </summary>
        Kilometers = 7,
        KilonewtonsPerMillimeter = 524,
        KilowattsPerCubicMeter = 525,
        KilowattsPerSquareMeter = 526,
        LitersPerHour = 527,
        LitersPerMinute = 528,
        MassDensityKilogramsPerCubicMeter = 529,
        /// <summary>
        /// A value separate from KiloGramsPerSquareMeter (36) and its aliases
        /// KilogramForcePerSquareMeter and KilogramsForcePerSquareMeter; the names differ only in
        /// letter case and force wording, so check which one a caller means.
        /// </summary>
        Megahertz = 530,
        MeganewtonMeters = 531,
        MeganewtonMetersPerMeter = 532,
        MeganewtonsPerMeter = 533,
        MeganewtonsPerSquareMeter = 534,
        Megawatts = 535,
        MetersToTheSixth = 536,
        MicroohmCentimeters = 537,
        Millibars = 538,
        /// <summary>
        /// A value separate from KiloGramsPerCubicMeter (150), which is also reachable through the
        /// alias KilogramsPerCubicMeter.
        /// </summary>
        Milliliters = 29,
        MillimetersToTheSixth = 539,
        NewtonsPerMillimeter = 540,
        NewtonsPerSquareMillimeter = 541,
        Perms = 542,
        Poise = 543,
        RadiansPerMinute = 544,
        RadiansPerSecond = 545,
        Revolutions = 546,
        RevolutionsPerMinute = 547,
        Slope = 548,
        SquareDecimeters = 17,
        SquareFeetPerMbh = 549,
        SquareKilometers = 18,
        SquareMetersPerKilowatt = 550,
        StructuralHertz = 551,
        StructuralKilohertz = 552,
        StructuralMegahertz = 553,
        TonnesPerCubicMeter = 554
    }
}
