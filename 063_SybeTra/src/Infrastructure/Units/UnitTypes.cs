/*
 * Lists measurement units as explicitly numbered enum members, mostly grouped in blocks of ten per
 * quantity: lengths from 1, areas from 10, volumes from 20, pressures from 30, time from 40,
 * temperature from 50, and so on up to 431. Every value is assigned by hand, so adding or
 * reordering members leaves existing numbers unchanged, which matters wherever the number is
 * stored or compared. Some units sit outside their block, so a member's numeric range is not a
 * reliable guide to its quantity.
 */
namespace SybeTra.Infrastructure.Units
{
    public enum UnitTypes
    {
        /// <summary>
        /// Zero is default(UnitTypes), so an uninitialised field or the result of a failed
        /// Enum.TryParse reads as Undefined. Casting an unlisted number, for example (UnitTypes)9,
        /// gives an unnamed value for which Enum.IsDefined returns false.
        /// </summary>
        Undefined = 0,
        Meters = 1,
        CentiMeters = 2,
        MilliMeters = 3,
        Feet = 4,
        Inches = 5,
        /// <summary>
        /// DeciMeters takes 6, after Inches, so numeric order within the lengths does not follow
        /// unit size.
        /// </summary>
        DeciMeters = 6,

        SquareMeters = 10,
        SquareFeet = 11,
        SquareCentiMeters = 12,
        SquareMilliMeters = 13,
        SquareInches = 14,
        Acres = 15,
        Hectares = 16,

        CubicMeters = 20,
        CubicDeciMeters = 21,
        CubicFeet = 22,
        CubicCentiMeters = 23,
        CubicMilliMeters = 24,
        Liters = 25,
        GallonsUs = 26,
        CubicInches = 27,
        CubicYards = 28,

        Pascals = 30,
        NewtonsPerSquareMeter = 31,
        KiloNewtonsPerSquareMeter = 32,
        Bars = 33,
        KiloPascals = 34,
        MegaPascals = 35,
        KiloGramsPerSquareMeter = 36,
        TonnesPerSquareMeter = 37,
        PoundsPerSquareFoot = 38,

        Seconds = 40,
        Minutes = 41,
        Hours = 42,
        MilliSeconds = 43,

        Celcius = 50,
        Kelvin = 51,
        Fahrenheit = 52,

        /// <summary>
        /// Power is split across blocks: Watts is 60 while KiloWatts and the two BTU rates take 90
        /// to 92. Volts (61, with 120 and 121) and Amperes (62, with 130 and 131) follow the same
        /// pattern, so a range check such as 60 to 69 misses their multiples.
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

        /// <summary>
        /// Hertz takes 63 and CyclesPerSecond takes 290. They are separate values, so comparing one
        /// with the other gives inequality.
        /// </summary>
        Hertz = 63,

        RelativeHumidityPercentage = 70,
        Count = 71,
        Percentage = 72,
        Currency = 73,

        /// <summary>
        /// Mass starts at 81 with nothing at 80, so (UnitTypes)80 is not a defined member.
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
        GrainsPerHourSquareFootInchMercury = 431
    }
}
