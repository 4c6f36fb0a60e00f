/*
 * Translates a unit kind from the application's own UnitTypes enumeration into the Revit
 * ParameterType that groups values of that kind, so a caller can tell which Revit parameter
 * category a quantity in millimeters or kilonewtons belongs to. The constructor fills one lookup
 * table once, and the public conversion method only reads it. Before reading, the conversion
 * method calls a private guard that throws when the unit kind is absent. Many units share one
 * parameter type, so the mapping answers "what kind of quantity" and carries no scale factor; no
 * numeric values are converted here.
 */
namespace Galtenix.UnitConversion
{
    using System.Collections.Generic;

    using Autodesk.Revit.DB;

    using Frontend.Infrastructure;

    using Infrastructure.Framework.Execution;
    using Infrastructure.Units;

    /// <summary>
    /// The instance keeps no state that changes after construction, so a single shared instance
    /// gives every caller the same answers and the table is built once rather than on each lookup.
    /// </summary>
    [Singleton]
    public class GaltenixUnitTypesToRevitParameterTypeMap : IGaltenixUnitTypesToRevitParameterTypeMap
    {
        /// <summary>
        /// Keyed by unit kind, valued by Revit parameter type; the relation is many-to-one, e.g.
        /// Millimeters, Inches, Centimeters, Decimeters, Meters and Kilometers all yield
        /// ParameterType.Length. Because of this the table cannot be reversed to recover a unit:
        /// Length alone does not say which of those six was meant. The field is readonly and is
        /// only filled in the constructor, and after that it is read but never changed. Under the
        /// usual Dictionary rule that parallel reads without writes are allowed, concurrent callers
        /// can therefore use it without locking.
        /// </summary>
        private readonly Dictionary<UnitTypes, ParameterType> unitTypesToParameterTypes;

        /// <summary>
        /// Takes no arguments and reads nothing outside this class, so the whole mapping is fixed
        /// by the entries listed here. Supporting a new unit kind means adding an entry to this
        /// table; until then, converting that kind throws.
        /// </summary>
        public GaltenixUnitTypesToRevitParameterTypeMap()
        {
            // The collection initializer calls Add for each pair, so listing the same UnitTypes
            // key twice would make this constructor throw an ArgumentException rather than keep
            // one of the values. Entry order does not affect lookups, which is why
            // StructuralKilohertz and StructuralMegahertz can sit away from the other
            // StructuralFrequency entries. Similar quantities map apart depending on which key is
            // used. Hertz, Kilohertz and Megahertz give ElectricalFrequency, while StructuralHertz
            // and CyclesPerSecond give StructuralFrequency. Likewise KilogramsPerCubicMeter gives
            // HVACDensity, while MassDensityKilogramsPerCubicMeter gives MassDensity.
            this.unitTypesToParameterTypes = new Dictionary<UnitTypes, ParameterType>
                                                 {
                                                     { UnitTypes.Number, ParameterType.Number },
                                                     { UnitTypes.Millimeters, ParameterType.Length },
                                                     { UnitTypes.Inches, ParameterType.Length },
                                                     { UnitTypes.Centimeters, ParameterType.Length },
                                                     { UnitTypes.Decimeters, ParameterType.Length },
                                                     { UnitTypes.Meters, ParameterType.Length },
                                                     { UnitTypes.Kilometers, ParameterType.Length },
                                                     { UnitTypes.SquareMillimeters, ParameterType.Area },
                                                     { UnitTypes.SquareDecimeters, ParameterType.Area },
                                                     { UnitTypes.SquareMeters, ParameterType.Area },
                                                     { UnitTypes.SquareCentimeters, ParameterType.Area },
                                                     { UnitTypes.Hectares, ParameterType.Area },
                                                     { UnitTypes.SquareKilometers, ParameterType.Area },
                                                     { UnitTypes.SquareFeet, ParameterType.Area },
                                                     { UnitTypes.CubicMillimeters, ParameterType.Volume },
                                                     { UnitTypes.CubicCentimeters, ParameterType.Volume },
                                                     { UnitTypes.CubicMeters, ParameterType.Volume },
                                                     { UnitTypes.Liters, ParameterType.Volume },
                                                     { UnitTypes.CubicDecimeters, ParameterType.Volume },
                                                     { UnitTypes.Centiliters, ParameterType.Volume },
                                                     { UnitTypes.Milliliters, ParameterType.Volume },
                                                     { UnitTypes.Deciliters, ParameterType.Volume },
                                                     { UnitTypes.CubicFeet, ParameterType.Volume },
                                                     { UnitTypes.Degrees, ParameterType.Angle },
                                                     { UnitTypes.Radians, ParameterType.Angle },
                                                     { UnitTypes.Gradians, ParameterType.Angle },
                                                     { UnitTypes.Revolutions, ParameterType.Angle },
                                                     { UnitTypes.Slope, ParameterType.Slope },
                                                     { UnitTypes.Currency, ParameterType.Currency },
                                                     { UnitTypes.KilogramsPerSquareMeter, ParameterType.MassPerUnitArea },
                                                     { UnitTypes.GramsPerSquareMeter, ParameterType.MassPerUnitArea },
                                                     { UnitTypes.Newtons, ParameterType.Force },
                                                     { UnitTypes.Kilonewtons, ParameterType.Force },
                                                     { UnitTypes.NewtonsPerMeter, ParameterType.LinearForce },
                                                     { UnitTypes.KilonewtonsPerMeter, ParameterType.LinearForce },
                                                     { UnitTypes.NewtonsPerMillimeter, ParameterType.LinearForce },
                                                     { UnitTypes.KilonewtonsPerMillimeter, ParameterType.LinearForce },
                                                     { UnitTypes.MeganewtonsPerMeter, ParameterType.LinearForce },
                                                     { UnitTypes.NewtonsPerSquareMeter, ParameterType.AreaForce },
                                                     { UnitTypes.KilonewtonsPerSquareMeter, ParameterType.AreaForce },
                                                     { UnitTypes.MeganewtonsPerSquareMeter, ParameterType.AreaForce },
                                                     { UnitTypes.KilogramForcePerSquareMeter, ParameterType.AreaForce },
                                                     { UnitTypes.TonneForcePerSquareMeter, ParameterType.AreaForce },
                                                     { UnitTypes.NewtonMeters, ParameterType.Moment },
                                                     { UnitTypes.KilonewtonMeters, ParameterType.Moment },
                                                     { UnitTypes.MeganewtonMeters, ParameterType.Moment },
                                                     { UnitTypes.KilogramForceMeters, ParameterType.Moment },
                                                     { UnitTypes.TonneForceMeters, ParameterType.Moment },
                                                     { UnitTypes.NewtonMetersPerMeter, ParameterType.LinearMoment },
                                                     { UnitTypes.KilonewtonMetersPerMeter, ParameterType.LinearMoment },
                                                     { UnitTypes.MeganewtonMetersPerMeter, ParameterType.LinearMoment },
                                                     { UnitTypes.KilogramForceMetersPerMeter, ParameterType.LinearMoment },
                                                     { UnitTypes.TonneForceMetersPerMeter, ParameterType.LinearMoment },
                                                     { UnitTypes.Pascals, ParameterType.Stress },
                                                     { UnitTypes.Kilopascals, ParameterType.Stress },
                                                     { UnitTypes.NewtonsPerSquareMillimeter, ParameterType.Stress },
                                                     { UnitTypes.Megapascals, ParameterType.Stress },
                                                     { UnitTypes.KilonewtonsPerCubicMeter, ParameterType.UnitWeight },
                                                     { UnitTypes.GramsPerMeter, ParameterType.MassPerUnitLength },
                                                     { UnitTypes.KilogramsPerMillimeter, ParameterType.MassPerUnitLength },
                                                     { UnitTypes.TonnesPerMeter, ParameterType.MassPerUnitLength },
                                                     { UnitTypes.PoundsPerFoot, ParameterType.MassPerUnitLength },
                                                     { UnitTypes.KilogramsPerMeter, ParameterType.MassPerUnitLength },
                                                     { UnitTypes.RevolutionsPerMinute, ParameterType.Pulsation },
                                                     { UnitTypes.RadiansPerSecond, ParameterType.Pulsation },
                                                     { UnitTypes.RadiansPerMinute, ParameterType.Pulsation },
                                                     { UnitTypes.DegreesPerSecond, ParameterType.Pulsation },
                                                     { UnitTypes.Kilograms, ParameterType.Mass },
                                                     { UnitTypes.MillimetersToTheSixth, ParameterType.WarpingConstant },
                                                     { UnitTypes.CentimetersToTheSixth, ParameterType.WarpingConstant },
                                                     { UnitTypes.MetersToTheSixth, ParameterType.WarpingConstant },
                                                     { UnitTypes.FeetToTheSixth, ParameterType.WarpingConstant },
                                                     { UnitTypes.BarDiameterMillimeters, ParameterType.BarDiameter },
                                                     { UnitTypes.BarDiameterCentimeters, ParameterType.BarDiameter },
                                                     { UnitTypes.BarDiameterMeters, ParameterType.BarDiameter },
                                                     { UnitTypes.BarDiameterInches, ParameterType.BarDiameter },
                                                     { UnitTypes.BarDiameterFeet, ParameterType.BarDiameter },
                                                     { UnitTypes.StructuralHertz, ParameterType.StructuralFrequency },
                                                     { UnitTypes.CyclesPerSecond, ParameterType.StructuralFrequency },
                                                     { UnitTypes.KilogramsPerCubicMeter, ParameterType.HVACDensity },
                                                     { UnitTypes.PascalsPerMeter, ParameterType.HVACFriction },
                                                     { UnitTypes.Watts, ParameterType.ElectricalPower },
                                                     { UnitTypes.Kilowatts, ParameterType.ElectricalPower },
                                                     { UnitTypes.Megawatts, ParameterType.ElectricalPower },
                                                     { UnitTypes.Horsepower, ParameterType.ElectricalPower },
                                                     { UnitTypes.WattsPerSquareMeter, ParameterType.HVACPowerDensity },
                                                     { UnitTypes.KilowattsPerSquareMeter, ParameterType.HVACPowerDensity },
                                                     { UnitTypes.WattsPerSquareFoot, ParameterType.HVACPowerDensity },
                                                     { UnitTypes.Millibars, ParameterType.HVACPressure },
                                                     { UnitTypes.Celsius, ParameterType.HVACTemperature },
                                                     { UnitTypes.Kelvin, ParameterType.HVACTemperature },
                                                     { UnitTypes.Fahrenheit, ParameterType.HVACTemperature },
                                                     { UnitTypes.CubicMetersPerSecond, ParameterType.HVACAirflow },
                                                     { UnitTypes.CubicMetersPerHour, ParameterType.HVACAirflow },
                                                     { UnitTypes.LitersPerSecond, ParameterType.HVACAirflow },
                                                     { UnitTypes.LitersPerMinute, ParameterType.HVACAirflow },
                                                     { UnitTypes.LitersPerHour, ParameterType.HVACAirflow },
                                                     { UnitTypes.CubicFeetPerMinute, ParameterType.HVACAirflow },
                                                     { UnitTypes.PascalSeconds, ParameterType.HVACViscosity },
                                                     { UnitTypes.Poise, ParameterType.HVACViscosity },
                                                     { UnitTypes.Centipoise, ParameterType.HVACViscosity },
                                                     { UnitTypes.LitersPerSecondPerSquareMeter, ParameterType.HVACAirflowDensity },
                                                     { UnitTypes.CubicMetersPerHourPerSquareMeter, ParameterType.HVACAirflowDensity },
                                                     { UnitTypes.WattsPerCubicMeter, ParameterType.HVACCoolingLoad_DividedByVolume },
                                                     { UnitTypes.KilowattsPerCubicMeter, ParameterType.HVACCoolingLoad_DividedByVolume },
                                                     { UnitTypes.WattsPerCubicFoot, ParameterType.HVACCoolingLoad_DividedByVolume },
                                                     { UnitTypes.Amperes, ParameterType.ElectricalCurrent },
                                                     { UnitTypes.Milliamperes, ParameterType.ElectricalCurrent },
                                                     { UnitTypes.Kiloamperes, ParameterType.ElectricalCurrent },
                                                     { UnitTypes.Volts, ParameterType.ElectricalPotential },
                                                     { UnitTypes.Millivolts, ParameterType.ElectricalPotential },
                                                     { UnitTypes.Kilovolts, ParameterType.ElectricalPotential },
                                                     { UnitTypes.Hertz, ParameterType.ElectricalFrequency },
                                                     { UnitTypes.Kilohertz, ParameterType.ElectricalFrequency },
                                                     { UnitTypes.Megahertz, ParameterType.ElectricalFrequency },
                                                     { UnitTypes.Lux, ParameterType.ElectricalIlluminance },
                                                     { UnitTypes.Footcandles, ParameterType.ElectricalIlluminance },
                                                     { UnitTypes.SquareMetersPerKilowatt, ParameterType.HVACAreaDividedByHeatingLoad },
                                                     { UnitTypes.SquareFeetPerMbh, ParameterType.HVACAreaDividedByHeatingLoad },
                                                     { UnitTypes.Lumens, ParameterType.ElectricalLuminousFlux },
                                                     { UnitTypes.CandelasPerSquareMeter, ParameterType.ElectricalLuminance },
                                                     { UnitTypes.LumensPerWatt, ParameterType.ElectricalEfficacy },
                                                     { UnitTypes.VoltAmperes, ParameterType.ElectricalApparentPower },
                                                     { UnitTypes.KilovoltAmperes, ParameterType.ElectricalApparentPower },
                                                     { UnitTypes.MassDensityKilogramsPerCubicMeter, ParameterType.MassDensity },
                                                     { UnitTypes.StructuralKilohertz, ParameterType.StructuralFrequency },
                                                     { UnitTypes.StructuralMegahertz, ParameterType.StructuralFrequency },
                                                     { UnitTypes.JoulesPerKelvin, ParameterType.HVACThermalMass },
                                                     { UnitTypes.KilojoulesPerKelvin, ParameterType.HVACThermalMass },
                                                     { UnitTypes.GramsPerCubicCentimeter, ParameterType.MassDensity },
                                                     { UnitTypes.TonnesPerCubicMeter, ParameterType.MassDensity },
                                                     { UnitTypes.MetersPerSecondSquared, ParameterType.Acceleration },
                                                     { UnitTypes.CentimetersPerSecondSquared, ParameterType.Acceleration },
                                                     { UnitTypes.FeetPerSecondSquared, ParameterType.Acceleration },
                                                     { UnitTypes.JoulesPerKilogramKelvin, ParameterType.HVACSpecificHeat },
                                                     { UnitTypes.KilojoulesPerKilogramKelvin, ParameterType.HVACSpecificHeat },
                                                     { UnitTypes.JoulesPerKilogram, ParameterType.HVACSpecificHeatOfVaporization },
                                                     { UnitTypes.KilojoulesPerKilogram, ParameterType.HVACSpecificHeatOfVaporization },
                                                     { UnitTypes.BtuPerPound, ParameterType.HVACSpecificHeatOfVaporization },
                                                     { UnitTypes.NanogramsPerPascalSecondSquareMeter, ParameterType.HVACPermeability },
                                                     { UnitTypes.Perms, ParameterType.HVACPermeability },
                                                     { UnitTypes.OhmMeters, ParameterType.ElectricalResistivity },
                                                     { UnitTypes.MicroohmCentimeters, ParameterType.ElectricalResistivity }
                                                 };
        }

        /// <summary>
        /// Returns the Revit parameter type for one unit kind by looking it up in the table built
        /// by the constructor. Worked example: UnitTypes.Hectares passes the guard because it is a
        /// key, and the lookup returns ParameterType.Area. UnitTypes.Fahrenheit returns
        /// ParameterType.HVACTemperature, the same as Celsius and Kelvin. The input is an enum
        /// value, so null cannot arrive. An enum member with no entry, or an integer cast to
        /// UnitTypes that matches no member, still reaches the guard and throws there.
        /// </summary>
        public ParameterType ConvertGaltenixUnitTypeToRevitParameterType(UnitTypes unitType)
        {
            // The check comes before the indexer so that an unmapped kind fails with a
            // GaltenixException naming the unit kind. Without it, the dictionary indexer would
            // throw a KeyNotFoundException that does not say which kind was missing.
            this.ThrowIfUnknownUnitType(unitType);

            // Reached only after the guard has confirmed the key, so this indexer read does not
            // throw a KeyNotFoundException. The cost is two hash lookups per call, one in
            // ContainsKey and one here. The stored value is returned as is, with no fallback or
            // default such as ParameterType.Number for unlisted units.
            return this.unitTypesToParameterTypes[unitType];
        }

        /// <summary>
        /// Returns normally when the unit kind has an entry and otherwise throws. Callers of the
        /// conversion method therefore either get a mapped parameter type or an exception, never a
        /// substituted value.
        /// </summary>
        private void ThrowIfUnknownUnitType(UnitTypes unitType)
        {
            // Checks against the same readonly table that the conversion method's indexer reads,
            // and nothing changes the table between the two calls. A key accepted here is
            // therefore always found by the lookup that follows, and a key rejected here would be
            // missing there too.
            if (!this.unitTypesToParameterTypes.ContainsKey(unitType))
            {
                // The message embeds unitType.ToString(), which for a defined enum member is that
                // member's name. For an integer that matches no UnitTypes member, e.g. a cast
                // value of 999, ToString yields the digits, and the message ends with '999'.
                // Callers that need to react to unsupported units must catch GaltenixException,
                // since the guard keeps KeyNotFoundException from ever being raised by the
                // conversion.
                throw new GaltenixException(
                    "Unit conversion does not support unittype: '" + unitType.ToString() + "'");
            }
        }
    }
}
