/*
 * Translates the program's own unit kinds into Revit DisplayUnitType values through a fixed
 * dictionary built once in the constructor. Callers such as RevitUnitConverter pass a unit kind to
 * ConvertGaltenixUnitTypeToRevitDisplayUnitType, which checks that the kind is in the table before
 * reading it, so only kinds listed in the table produce a result. The table is read-only after
 * construction, and every lookup sees the same entries. Undefined maps to DUT_UNDEFINED, which the
 * converter treats as a signal to leave values in Revit's internal units. No entry maps to
 * DUT_GENERAL, so a GENERAL display unit can only come from a parameter itself.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Infrastructure.Units;
using Frontend.Infrastructure;
using Infrastructure.Framework.Execution;
using GaltenixUnitType = Infrastructure.Units.UnitTypes;
using RevitUnitType = Autodesk.Revit.DB.DisplayUnitType;

namespace Galtenix.UnitConversion
{
    /// <summary>
    /// A one-way lookup service for unit kinds, marked with the Singleton attribute. There is no
    /// reverse lookup from a Revit display unit back to a unit kind, and kinds left out of the
    /// table are rejected at lookup time, not at construction. To support a new unit kind, add its
    /// pair to the constructor's table. Without that entry, every conversion that uses the kind
    /// throws.
    /// </summary>
    [Singleton]
    public class GaltenixUnitTypesToRevitDisplayUnitTypeMap : IGaltenixUnitTypesToRevitDisplayUnitTypeMap
    {
        /// <summary>
        /// Keyed by the program's unit kind, with Revit's display unit as the value. It is assigned
        /// only in the constructor and never added to, removed from or exposed afterwards, so the
        /// ContainsKey check and the indexer read in ConvertGaltenixUnitTypeToRevitDisplayUnitType
        /// always see the same contents.
        /// </summary>
        private readonly Dictionary<GaltenixUnitType, RevitUnitType> unitTypesToDisplayUnitTypes;

        /// <summary>
        /// Builds the whole table up front, so a lookup is a dictionary read. Because the
        /// collection initializer calls Add for each pair, listing the same unit kind twice would
        /// throw an ArgumentException here, and the map could not be created at all.
        /// </summary>
        public GaltenixUnitTypesToRevitDisplayUnitTypeMap()
        {
            // Each pair links one unit kind to the Revit display unit the converter uses for both
            // reading and writing values. For example, Millimeters gives DUT_MILLIMETERS, so a
            // length stored in Revit's internal feet is shown and parsed as millimetres. Some
            // kinds pick a specific Revit variant: Feet and Inches use the decimal forms, Gallons
            // uses the US gallon, and the mass kinds use the MASS display units. Changing a value
            // here changes how every parameter with that unit kind is converted.
            unitTypesToDisplayUnitTypes = new Dictionary<GaltenixUnitType, RevitUnitType>
                                              {
                                                  {GaltenixUnitType.Undefined, RevitUnitType.DUT_UNDEFINED},
                                                  {GaltenixUnitType.Meters, RevitUnitType.DUT_METERS},
                                                  {GaltenixUnitType.Decimeters, RevitUnitType.DUT_DECIMETERS},
                                                  {GaltenixUnitType.Centimeters, RevitUnitType.DUT_CENTIMETERS},
                                                  {GaltenixUnitType.Millimeters, RevitUnitType.DUT_MILLIMETERS},
                                                  {GaltenixUnitType.Feet, RevitUnitType.DUT_DECIMAL_FEET},
                                                  {GaltenixUnitType.Inches, RevitUnitType.DUT_DECIMAL_INCHES},
                                                  {GaltenixUnitType.SquareMeters, RevitUnitType.DUT_SQUARE_METERS},
                                                  {GaltenixUnitType.SquareCentimeters, RevitUnitType.DUT_SQUARE_CENTIMETERS},
                                                  {GaltenixUnitType.SquareMillimeters, RevitUnitType.DUT_SQUARE_MILLIMETERS},
                                                  {GaltenixUnitType.SquareFeet, RevitUnitType.DUT_SQUARE_FEET},
                                                  {GaltenixUnitType.SquareInches, RevitUnitType.DUT_SQUARE_INCHES},
                                                  {GaltenixUnitType.Acres, RevitUnitType.DUT_ACRES},
                                                  {GaltenixUnitType.Hectares, RevitUnitType.DUT_HECTARES},
                                                  {GaltenixUnitType.CubicMeters, RevitUnitType.DUT_CUBIC_METERS},
                                                  {GaltenixUnitType.CubicCentimeters, RevitUnitType.DUT_CUBIC_CENTIMETERS},
                                                  {GaltenixUnitType.CubicMillimeters, RevitUnitType.DUT_CUBIC_MILLIMETERS},
                                                  {GaltenixUnitType.CubicFeet, RevitUnitType.DUT_CUBIC_FEET},
                                                  {GaltenixUnitType.CubicInches, RevitUnitType.DUT_CUBIC_INCHES},
                                                  {GaltenixUnitType.Liters, RevitUnitType.DUT_LITERS},
                                                  {GaltenixUnitType.Gallons, RevitUnitType.DUT_GALLONS_US},
                                                  {GaltenixUnitType.CubicYards, RevitUnitType.DUT_CUBIC_YARDS},
                                                  {GaltenixUnitType.DecimalDegrees, RevitUnitType.DUT_DECIMAL_DEGREES},
                                                  {GaltenixUnitType.DegreesAndMinutes, RevitUnitType.DUT_DEGREES_AND_MINUTES},
                                                  {GaltenixUnitType.Radians, RevitUnitType.DUT_RADIANS},
                                                  {GaltenixUnitType.Grads, RevitUnitType.DUT_GRADS},
                                                  {GaltenixUnitType.Percentage, RevitUnitType.DUT_PERCENTAGE},
                                                  {GaltenixUnitType.Currency, RevitUnitType.DUT_CURRENCY},
                                                  {GaltenixUnitType.KilogramsPerCubicMeter, RevitUnitType.DUT_KILOGRAMS_PER_CUBIC_METER},
                                                  {GaltenixUnitType.PoundsMassPerCubicFoot, RevitUnitType.DUT_POUNDS_MASS_PER_CUBIC_FOOT},
                                                  {GaltenixUnitType.Newtons, RevitUnitType.DUT_NEWTONS},
                                                  {GaltenixUnitType.Kilonewtons, RevitUnitType.DUT_KILONEWTONS},
                                                  {GaltenixUnitType.NewtonsPerMeter, RevitUnitType.DUT_NEWTONS_PER_METER},
                                                  {GaltenixUnitType.KilonewtonsPerMeter, RevitUnitType.DUT_KILONEWTONS_PER_METER},
                                                  {GaltenixUnitType.KilogramsForcePerMeter, RevitUnitType.DUT_KILOGRAMS_FORCE_PER_METER},
                                                  {GaltenixUnitType.TonnesForcePerMeter, RevitUnitType.DUT_TONNES_FORCE_PER_METER},
                                                  {GaltenixUnitType.PoundsForcePerFoot, RevitUnitType.DUT_POUNDS_FORCE_PER_FOOT},
                                                  {GaltenixUnitType.NewtonsPerSquareMeter, RevitUnitType.DUT_NEWTONS_PER_SQUARE_METER},
                                                  {GaltenixUnitType.KilonewtonsPerSquareMeter, RevitUnitType.DUT_KILONEWTONS_PER_SQUARE_METER},
                                                  {GaltenixUnitType.KilogramsForcePerSquareMeter, RevitUnitType.DUT_KILOGRAMS_FORCE_PER_SQUARE_METER},
                                                  {GaltenixUnitType.TonnesForcePerSquareMeter, RevitUnitType.DUT_TONNES_FORCE_PER_SQUARE_METER},
                                                  {GaltenixUnitType.PoundsForcePerSquareFoot, RevitUnitType.DUT_POUNDS_FORCE_PER_SQUARE_FOOT},
                                                  {GaltenixUnitType.NewtonMeters, RevitUnitType.DUT_NEWTON_METERS},
                                                  {GaltenixUnitType.KilonewtonMeters, RevitUnitType.DUT_KILONEWTON_METERS},
                                                  {GaltenixUnitType.KilogramForceMeters, RevitUnitType.DUT_KILOGRAM_FORCE_METERS},
                                                  {GaltenixUnitType.TonneForceMeters, RevitUnitType.DUT_TONNE_FORCE_METERS},
                                                  {GaltenixUnitType.PoundForceFeet, RevitUnitType.DUT_POUND_FORCE_FEET},
                                                  {GaltenixUnitType.NewtonMetersPerMeter, RevitUnitType.DUT_NEWTON_METERS_PER_METER},
                                                  {GaltenixUnitType.KilonewtonMetersPerMeter, RevitUnitType.DUT_KILONEWTON_METERS_PER_METER},
                                                  {GaltenixUnitType.KilogramForceMetersPerMeter, RevitUnitType.DUT_KILOGRAM_FORCE_METERS_PER_METER},
                                                  {GaltenixUnitType.TonneForceMetersPerMeter, RevitUnitType.DUT_TONNE_FORCE_METERS_PER_METER},
                                                  {GaltenixUnitType.PoundForceFeetPerFoot, RevitUnitType.DUT_POUND_FORCE_FEET_PER_FOOT},
                                                  {GaltenixUnitType.Pascals, RevitUnitType.DUT_PASCALS},
                                                  {GaltenixUnitType.Kilopascals, RevitUnitType.DUT_KILOPASCALS},
                                                  {GaltenixUnitType.Megapascals, RevitUnitType.DUT_MEGAPASCALS},
                                                  {GaltenixUnitType.Bars, RevitUnitType.DUT_BARS},
                                                  {GaltenixUnitType.KilonewtonsPerCubicMeter, RevitUnitType.DUT_KILONEWTONS_PER_CUBIC_METER},
                                                  {GaltenixUnitType.Kilograms, RevitUnitType.DUT_KILOGRAMS_MASS},
                                                  {GaltenixUnitType.Tonnes, RevitUnitType.DUT_TONNES_MASS},
                                                  {GaltenixUnitType.Pounds, RevitUnitType.DUT_POUNDS_MASS},
                                                  {GaltenixUnitType.UsTonnes, RevitUnitType.DUT_USTONNES_MASS},
                                                  {GaltenixUnitType.Milliseconds, RevitUnitType.DUT_MILLISECONDS},
                                                  {GaltenixUnitType.Seconds, RevitUnitType.DUT_SECONDS},
                                                  {GaltenixUnitType.Minutes, RevitUnitType.DUT_MINUTES},
                                                  {GaltenixUnitType.Hours, RevitUnitType.DUT_HOURS},
                                                  {GaltenixUnitType.Hertz, RevitUnitType.DUT_HERTZ},
                                                  {GaltenixUnitType.MetersPerSecond, RevitUnitType.DUT_METERS_PER_SECOND},
                                                  {GaltenixUnitType.KilometersPerHour, RevitUnitType.DUT_KILOMETERS_PER_HOUR},
                                                  {GaltenixUnitType.FeetPerSecond, RevitUnitType.DUT_FEET_PER_SECOND},
                                                  {GaltenixUnitType.MilesPerHour, RevitUnitType.DUT_MILES_PER_HOUR},
                                                  {GaltenixUnitType.MetersPerSecondSquared, RevitUnitType.DUT_METERS_PER_SECOND_SQUARED},
                                                  {GaltenixUnitType.KilometersPerSecondSquared, RevitUnitType.DUT_KILOMETERS_PER_SECOND_SQUARED},
                                                  {GaltenixUnitType.InchesPerSecondSquared, RevitUnitType.DUT_INCHES_PER_SECOND_SQUARED},
                                                  {GaltenixUnitType.FeetPerSecondSquared, RevitUnitType.DUT_FEET_PER_SECOND_SQUARED},
                                                  {GaltenixUnitType.MilesPerSecondSquared, RevitUnitType.DUT_MILES_PER_SECOND_SQUARED},
                                                  {GaltenixUnitType.Joules, RevitUnitType.DUT_JOULES},
                                                  {GaltenixUnitType.Kilojoules, RevitUnitType.DUT_KILOJOULES},
                                                  {GaltenixUnitType.PoundsMassPerCubicInch, RevitUnitType.DUT_POUNDS_MASS_PER_CUBIC_INCH},
                                                  {GaltenixUnitType.PascalsPerMeter, RevitUnitType.DUT_PASCALS_PER_METER},
                                                  {GaltenixUnitType.Watts, RevitUnitType.DUT_WATTS},
                                                  {GaltenixUnitType.Kilowatts, RevitUnitType.DUT_KILOWATTS},
                                                  {GaltenixUnitType.BtuPerHour, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR},
                                                  {GaltenixUnitType.BtuPerSecond, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_SECOND},
                                                  {GaltenixUnitType.WattsPerSquareMeter, RevitUnitType.DUT_WATTS_PER_SQUARE_METER},
                                                  {GaltenixUnitType.WattsPerSquareFoot, RevitUnitType.DUT_WATTS_PER_SQUARE_FOOT},
                                                  {GaltenixUnitType.BtuPerHourSquareFoot, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT},
                                                  {GaltenixUnitType.Atmospheres, RevitUnitType.DUT_ATMOSPHERES},
                                                  {GaltenixUnitType.Celsius, RevitUnitType.DUT_CELSIUS},
                                                  {GaltenixUnitType.Kelvin, RevitUnitType.DUT_KELVIN},
                                                  {GaltenixUnitType.Fahrenheit, RevitUnitType.DUT_FAHRENHEIT},
                                                  {GaltenixUnitType.LitersPerSecond, RevitUnitType.DUT_LITERS_PER_SECOND},
                                                  {GaltenixUnitType.CubicFeetPerMinute, RevitUnitType.DUT_CUBIC_FEET_PER_MINUTE},
                                                  {GaltenixUnitType.CubicMetersPerSecond, RevitUnitType.DUT_CUBIC_METERS_PER_SECOND},
                                                  {GaltenixUnitType.CubicMetersPerHour, RevitUnitType.DUT_CUBIC_METERS_PER_HOUR},
                                                  {GaltenixUnitType.GallonsPerMinute, RevitUnitType.DUT_GALLONS_US_PER_MINUTE},
                                                  {GaltenixUnitType.GallonsPerHour, RevitUnitType.DUT_GALLONS_US_PER_HOUR},
                                                  {GaltenixUnitType.PascalSeconds, RevitUnitType.DUT_PASCAL_SECONDS},
                                                  {GaltenixUnitType.PoundsMassPerFootSecond, RevitUnitType.DUT_POUNDS_MASS_PER_FOOT_SECOND},
                                                  {GaltenixUnitType.PoundsMassPerFootHour, RevitUnitType.DUT_POUNDS_MASS_PER_FOOT_HOUR},
                                                  {GaltenixUnitType.LitersPerSecondSquareMeter, RevitUnitType.DUT_LITERS_PER_SECOND_SQUARE_METER},
                                                  {GaltenixUnitType.CubicFeetPerMinuteSquareFoot, RevitUnitType.DUT_CUBIC_FEET_PER_MINUTE_SQUARE_FOOT},
                                                  {GaltenixUnitType.WattsPerCubicMeter, RevitUnitType.DUT_WATTS_PER_CUBIC_METER},
                                                  {GaltenixUnitType.WattsPerCubicFoot, RevitUnitType.DUT_WATTS_PER_CUBIC_FOOT},
                                                  {GaltenixUnitType.BtuPerHourCubicFoot, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_CUBIC_FOOT},
                                                  {GaltenixUnitType.Amperes, RevitUnitType.DUT_AMPERES},
                                                  {GaltenixUnitType.Kiloamperes, RevitUnitType.DUT_KILOAMPERES},
                                                  {GaltenixUnitType.Milliamperes, RevitUnitType.DUT_MILLIAMPERES},
                                                  {GaltenixUnitType.Volts, RevitUnitType.DUT_VOLTS},
                                                  {GaltenixUnitType.Kilovolts, RevitUnitType.DUT_KILOVOLTS},
                                                  {GaltenixUnitType.Millivolts, RevitUnitType.DUT_MILLIVOLTS},
                                                  {GaltenixUnitType.CyclesPerSecond, RevitUnitType.DUT_CYCLES_PER_SECOND},
                                                  {GaltenixUnitType.CubicFeetPerMinuteCubicFoot, RevitUnitType.DUT_CUBIC_FEET_PER_MINUTE_CUBIC_FOOT},
                                                  {GaltenixUnitType.LitersPerSecondCubicMeter, RevitUnitType.DUT_LITERS_PER_SECOND_CUBIC_METER},
                                                  {GaltenixUnitType.Lux, RevitUnitType.DUT_LUX},
                                                  {GaltenixUnitType.Footcandles, RevitUnitType.DUT_FOOTCANDLES},
                                                  {GaltenixUnitType.CandelasPerSquareMeter, RevitUnitType.DUT_CANDELAS_PER_SQUARE_METER},
                                                  {GaltenixUnitType.Footlamberts, RevitUnitType.DUT_FOOTLAMBERTS},
                                                  {GaltenixUnitType.Lumens, RevitUnitType.DUT_LUMENS},
                                                  {GaltenixUnitType.Candelas, RevitUnitType.DUT_CANDELAS},
                                                  {GaltenixUnitType.LumensPerWatt, RevitUnitType.DUT_LUMENS_PER_WATT},
                                                  {GaltenixUnitType.VoltAmperes, RevitUnitType.DUT_VOLT_AMPERES},
                                                  {GaltenixUnitType.KilovoltAmperes, RevitUnitType.DUT_KILOVOLT_AMPERES},
                                                  {GaltenixUnitType.OhmMeters, RevitUnitType.DUT_OHM_METERS},
                                                  {GaltenixUnitType.KilowattHours, RevitUnitType.DUT_KILOWATT_HOURS},
                                                  {GaltenixUnitType.BritishThermalUnits, RevitUnitType.DUT_BRITISH_THERMAL_UNITS},
                                                  {GaltenixUnitType.WattsPerSquareMeterKelvin, RevitUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN},
                                                  {GaltenixUnitType.BtuPerHourSquareFootFahrenheit, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT_FAHRENHEIT},
                                                  {GaltenixUnitType.SquareMeterKelvinPerWatt, RevitUnitType.DUT_SQUARE_METER_KELVIN_PER_WATT},
                                                  {GaltenixUnitType.HourSquareFootFahrenheitPerBtu, RevitUnitType.DUT_HOUR_SQUARE_FOOT_FAHRENHEIT_PER_BRITISH_THERMAL_UNIT},
                                                  {GaltenixUnitType.JoulesPerKelvin, RevitUnitType.DUT_JOULES_PER_KELVIN},
                                                  {GaltenixUnitType.KilojoulesPerKelvin, RevitUnitType.DUT_KILOJOULES_PER_KELVIN},
                                                  {GaltenixUnitType.BtuPerFahrenheit, RevitUnitType.DUT_BRITISH_THERMAL_UNIT_PER_FAHRENHEIT},
                                                  {GaltenixUnitType.WattsPerMeterKelvin, RevitUnitType.DUT_WATTS_PER_METER_KELVIN},
                                                  {GaltenixUnitType.BtuPerHourFootFahrenheit, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_FOOT_FAHRENHEIT},
                                                  {GaltenixUnitType.JoulesPerGramCelsius, RevitUnitType.DUT_JOULES_PER_GRAM_CELSIUS},
                                                  {GaltenixUnitType.JoulesPerKilogramCelsius, RevitUnitType.DUT_JOULES_PER_KILOGRAM_CELSIUS},
                                                  {GaltenixUnitType.BtuPerPoundFahrenheit, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_POUND_FAHRENHEIT},
                                                  {GaltenixUnitType.JoulesPerGram, RevitUnitType.DUT_JOULES_PER_GRAM},
                                                  {GaltenixUnitType.BtuPerPound, RevitUnitType.DUT_BRITISH_THERMAL_UNITS_PER_POUND},
                                                  {GaltenixUnitType.NanogramsPerPascalSecondSquareMeter, RevitUnitType.DUT_NANOGRAMS_PER_PASCAL_SECOND_SQUARE_METER},
                                                  {GaltenixUnitType.GrainsPerHourSquareFootInchMercury, RevitUnitType.DUT_GRAINS_PER_HOUR_SQUARE_FOOT_INCH_MERCURY}
                                              };
        }

        /// <summary>
        /// Returns the display unit for a database unit kind. Unknown kinds raise a
        /// GaltenixException naming the kind rather than a bare KeyNotFoundException.
        /// </summary>
        public RevitUnitType ConvertGaltenixUnitTypeToRevitDisplayUnitType(GaltenixUnitType unitType)
        {
            // The guard runs first so that an unmapped kind is reported as a GaltenixException
            // naming that kind. The indexer on the next line is reached only when the key is
            // present.
            ThrowIfUnknownUnitType(unitType);
            // Because the table is never modified after construction, this indexer read cannot
            // miss once the guard has passed. For example, Kilopascals returns DUT_KILOPASCALS and
            // Undefined returns DUT_UNDEFINED.
            return unitTypesToDisplayUnitTypes[unitType];
        }

        /// <summary>
        /// The only validation on the lookup path. It checks membership and nothing else, so
        /// Undefined passes, because it is in the table. What happens to an undefined unit
        /// afterwards is decided by the caller, not here.
        /// </summary>
        private void ThrowIfUnknownUnitType(GaltenixUnitType unitType)
        {
            // A missing key is the only failure case. Unit kinds that are present always map to
            // some DisplayUnitType, including DUT_UNDEFINED.
            if (!unitTypesToDisplayUnitTypes.ContainsKey(unitType))
            {
                // The enum's ToString gives the member name, or the plain number for a value that
                // matches no named member. Either way the message identifies the exact kind that
                // has no entry.
                throw new GaltenixException("Unit conversion does not support unittype: " + unitType.ToString());
            }
        }
    }
}
