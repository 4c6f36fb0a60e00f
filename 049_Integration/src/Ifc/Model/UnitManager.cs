/*
 * Keeps one static table that links the project's UnitTypes values, IFC unit descriptions and
 * UnitsNet unit enums, and converts numeric values between those units. The static constructor
 * fills the table once through set_data_type_as, and every public method reads it. A unit given as
 * an IfcNamedUnit is resolved by GetFromIfcUnit, either by SI name and prefix or by
 * conversion-based name; a UnitTypes value is resolved by GetFromUnitType. The private TryConvert
 * then converts within one length, area or volume family using UnitsNet. Failures return false
 * with a message in errorMsg, and Convert turns such a failure into an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base.IfcClasses;
using Infrastructure;
using Infrastructure.Units;
using UnitsNet;
using UnitsNet.Units;

namespace Integration.Ifc.Model
{
    #region UnitManager
    public class UnitManager
    {
        /// <summary>
        /// Shared by all instances and filled only by the static constructor, so every instance
        /// sees the same 21 entries. Lookups take the first match, so registration order decides
        /// which entry wins if two entries match.
        /// </summary>
        private static readonly List<UnitInfo> Units = new List<UnitInfo>();

        #region UnitInfo
        /// <summary>
        /// One table row: the unit in each of the three vocabularies, plus the data used to
        /// recognise it in an IFC model. SI rows set IfcSiUnitName and IfcSiPrefix, and
        /// conversion-based rows set IfcConversionBasedUnitName.
        /// </summary>
        public class UnitInfo
        {
            public string Symbol { get; set; }
            /// <summary>
            /// Held as Enum so one row type can hold a LengthUnit, AreaUnit or VolumeUnit;
            /// TryConvert casts it based on IfcUnitType, so the two must describe the same family.
            /// </summary>
            public Enum UnitsNetUnit { get; set; }
            public UnitTypes Unit { get; set; }
            public IfcUnitEnum IfcUnitType { get; set; }
            public IfcSIUnitName? IfcSiUnitName { get; set; }
            /// <summary>
            /// Null means no prefix. FromSiUnit compares it with ==, so an IFC unit with a null
            /// prefix matches only rows registered with null, such as plain m, m² and m³.
            /// </summary>
            public IfcSIPrefix? IfcSiPrefix { get; set; }
            public string IfcConversionBasedUnitName { get; set; }
            /// <summary>
            /// IFC measure type name such as "IfcLengthMeasure"; set for every row but not read by
            /// the lookups here.
            /// </summary>
            public string IfcAdbType { get; set; }
        }

        #endregion

        #region ctor
        /// <summary>
        /// Runs once before the first use of the class. Seven-argument calls register SI units
        /// (name plus optional prefix) and six-argument calls register conversion-based units
        /// matched by name. Each UnitTypes value is registered once, so GetFromUnitType finds a
        /// unique row.
        /// </summary>
        static UnitManager()
        {
            #region Unit Declaration
            #region Galtenix:m
            set_data_type_as(UnitTypes.Meters,
                "m",
                LengthUnit.Meter,
                "IfcLengthMeasure",
                IfcUnitEnum.LENGTHUNIT,
                IfcSIUnitName.METRE,
                null);
            #endregion Galtenix:m

            #region Galtenix:cm
            set_data_type_as(UnitTypes.CentiMeters,
                "cm",
                LengthUnit.Centimeter,
                "IfcLengthMeasure",
                IfcUnitEnum.LENGTHUNIT,
                IfcSIUnitName.METRE,
                IfcSIPrefix.CENTI);
            #endregion Galtenix:cm

            #region Galtenix:mm
            set_data_type_as(UnitTypes.MilliMeters,
                "mm",
                LengthUnit.Millimeter,
                "IfcLengthMeasure",
                IfcUnitEnum.LENGTHUNIT,
                IfcSIUnitName.METRE,
                IfcSIPrefix.MILLI);
            #endregion Galtenix:mm

            #region Galtenix:foot
            // Conversion-based: an IfcConversionBasedUnit named "foot" in any letter case resolves
            // here, and no IfcSIUnit can.
            set_data_type_as(UnitTypes.Feet,
                "foot",
                LengthUnit.Foot,
                "IfcLengthMeasure",
                IfcUnitEnum.LENGTHUNIT,
                "foot");
            #endregion Galtenix:foot

            #region Galtenix:inch
            set_data_type_as(UnitTypes.Inches,
                "inch",
                LengthUnit.Inch,
                "IfcLengthMeasure",
                IfcUnitEnum.LENGTHUNIT,
                "inch");
            #endregion Galtenix:inch

            #region Galtenix:dm
            set_data_type_as(UnitTypes.DeciMeters,
                "dm",
                LengthUnit.Decimeter,
                "IfcLengthMeasure",
                IfcUnitEnum.LENGTHUNIT,
                IfcSIUnitName.METRE,
                IfcSIPrefix.DECI);
            #endregion Galtenix:dm

            #region Galtenix:m²
            set_data_type_as(UnitTypes.SquareMeters,
                "m²",
                AreaUnit.SquareMeter,
                "IfcAreaMeasure",
                IfcUnitEnum.AREAUNIT,
                IfcSIUnitName.SQUARE_METRE,
                null);
            #endregion Galtenix:m²

            #region Galtenix:ft²
            set_data_type_as(UnitTypes.SquareFeet,
                "foot²",
                AreaUnit.SquareFoot,
                "IfcAreaMeasure",
                IfcUnitEnum.AREAUNIT,
                "square foot");
            #endregion Galtenix:ft²
            
            #region Galtenix:cm²
            // Prefixed SI area: an IfcSIUnit with AREAUNIT, SQUARE_METRE and CENTI resolves to
            // this row.
            set_data_type_as(UnitTypes.SquareCentiMeters,
                "cm²",
                AreaUnit.SquareCentimeter,
                "IfcAreaMeasure",
                IfcUnitEnum.AREAUNIT,
                IfcSIUnitName.SQUARE_METRE,
                IfcSIPrefix.CENTI);
            #endregion Galtenix:cm²

            #region Galtenix:mm²
            set_data_type_as(UnitTypes.SquareMilliMeters,
                "mm²",
                AreaUnit.SquareMillimeter,
                "IfcAreaMeasure",
                IfcUnitEnum.AREAUNIT,
                IfcSIUnitName.SQUARE_METRE,
                IfcSIPrefix.MILLI);
            #endregion Galtenix:mm²

            #region Galtenix:in²
            set_data_type_as(UnitTypes.SquareInches,
                "inch²",
                AreaUnit.SquareInch,
                "IfcAreaMeasure",
                IfcUnitEnum.AREAUNIT,
                "square inch");
            #endregion Galtenix:in²

            #region Galtenix:acre
            set_data_type_as(UnitTypes.Acres,
                "acre",
                AreaUnit.Acre,
                "IfcAreaMeasure",
                IfcUnitEnum.AREAUNIT,
                "acre");
            #endregion Galtenix:acre

            #region Galtenix:m³
            set_data_type_as(UnitTypes.CubicMeters,
                "m³",
                VolumeUnit.CubicMeter,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                IfcSIUnitName.CUBIC_METRE,
                null);
            #endregion Galtenix:m³

            #region Galtenix:dm³
            set_data_type_as(UnitTypes.CubicDeciMeters,
                "dm³",
                VolumeUnit.CubicDecimeter,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                IfcSIUnitName.CUBIC_METRE,
                IfcSIPrefix.DECI);
            #endregion Galtenix: dm³

            #region Galtenix:ft³
            set_data_type_as(UnitTypes.CubicFeet,
                "foot³",
                VolumeUnit.CubicFoot,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                "cubic foot");
            #endregion Galtenix:ft³

            #region Galtenix:cm³
            set_data_type_as(UnitTypes.CubicCentiMeters,
                "cm³",
                VolumeUnit.CubicCentimeter,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                IfcSIUnitName.CUBIC_METRE,
                IfcSIPrefix.CENTI);
            #endregion Galtenix:cm³

            #region Galtenix: mm³
            set_data_type_as(UnitTypes.CubicMilliMeters,
                "mm³",
                VolumeUnit.CubicMillimeter,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                IfcSIUnitName.CUBIC_METRE,
                IfcSIPrefix.MILLI);
            #endregion Galtenix:mm³

            #region Galtenix:l
            // Registered as conversion-based, so a litre reaches this row only through an
            // IfcConversionBasedUnit named "litre", never through an IfcSIUnit.
            set_data_type_as(UnitTypes.Liters,
                "l",
                VolumeUnit.Liter,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                "litre");
            #endregion Galtenix:l

            #region Galtenix:gallon
            set_data_type_as(UnitTypes.GallonsUs,
                "gallon",
                VolumeUnit.UsGallon,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                "gallon US");
            #endregion Galtenix:gallon

            #region Galtenix: in³
            set_data_type_as(UnitTypes.CubicInches,
                "inch³",
                VolumeUnit.CubicInch,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                "cubic inch");
            #endregion Galtenix:in³

            #region Galtenix:yard³
            set_data_type_as(UnitTypes.CubicYards,
                "yard³",
                VolumeUnit.CubicYard,
                "IfcVolumeMeasure",
                IfcUnitEnum.VOLUMEUNIT,
                "cubic yard");
            #endregion
            #endregion Unit Declaration
        }
        #endregion ctor

        #region Methods


        /// <summary>
        /// Returns a fresh list in registration order; for any IfcUnitEnum other than length, area
        /// or volume it is empty.
        /// </summary>
        public IEnumerable<UnitInfo> GetUnitInfoForType(IfcUnitEnum type)
        {
            return Units.Where(u => u.IfcUnitType == type).ToList();
        }

        /// <summary>
        /// On failure the message comes from GetFromUnitType and unitEnum is set to USERDEFINED.
        /// </summary>
        public bool TryGetUnitEnumFromUnit(UnitTypes galtenixType, out IfcUnitEnum unitEnum, out string errorMsg)
        {
            var unitInfo = GetFromUnitType(galtenixType, out errorMsg);

            if (unitInfo == null)
            {
                unitEnum = IfcUnitEnum.USERDEFINED;
                return false;
            }

            unitEnum = unitInfo.IfcUnitType;
            return true;
        }

        /// <summary>
        /// On failure galtenixType is None, and errorMsg comes from the failed lookup.
        /// </summary>
        public bool TryGetUnitTypeForIfcUnit(IfcNamedUnit fromIfcUnit, out UnitTypes galtenixType, out string errorMsg)
        {
            // The IFC unit must be an IfcSIUnit or IfcConversionBasedUnit that matches a row;
            // anything else, including null, gives Undefined with the lookup's message.
            var ifcUnit = GetFromIfcUnit(fromIfcUnit, out errorMsg);
            if (ifcUnit == null)
            {
                galtenixType = UnitTypes.Undefined;
                return false;
            }

            errorMsg = string.Empty;
            galtenixType = ifcUnit.Unit;
            return true;
        }

        /// <summary>
        /// Throws ArgumentException carrying the lookup or conversion message instead of returning
        /// false.
        /// </summary>
        public double Convert(double value, IfcNamedUnit fromIfcUnit, UnitTypes toGaltenixType)
        {
            double? convertedValue;

            string errorMsg;
            if (TryConvert(value, fromIfcUnit, toGaltenixType, out convertedValue, out errorMsg) && convertedValue.HasValue)
            {
                return convertedValue.Value;
            }
            throw new ArgumentException("Unable to convert: " + errorMsg);
        }

        /// <summary>
        /// Resolves the source from the IFC unit and the target from UnitTypes. errorMsg holds the
        /// message of whichever lookup failed first, because the second lookup runs only if the
        /// first succeeds.
        /// </summary>
        public bool TryConvert(double value, IfcNamedUnit fromIfcUnit, UnitTypes toGaltenixType, out double? convertedValue, out string errorMsg)
        {
            convertedValue = null;
            var fromIfcUnitInfo = GetFromIfcUnit(fromIfcUnit, out errorMsg);
            if (fromIfcUnitInfo == null)
            {
                return false;
            }

            var toGaltenixUnitInfo = GetFromUnitType(toGaltenixType, out errorMsg);
            if (toGaltenixUnitInfo == null)
            {
                return false;
            }

            // Example: 2500 with an IfcSIUnit of LENGTHUNIT, METRE, MILLI and target Meters
            // resolves to the mm and m rows and yields 2.5.
            return TryConvert(value, fromIfcUnitInfo, toGaltenixUnitInfo, out convertedValue, out errorMsg);
        }


        /// <summary>
        /// Both ends are resolved from UnitTypes, so no IFC entity is needed; for example, 1
        /// CubicMeters to Liters yields 1000.
        /// </summary>
        public bool TryConvert(double value, UnitTypes fromGaltenixUnit, UnitTypes toGaltenixType, out double? convertedValue, out string errorMsg)
        {
            convertedValue = null;
            var fromGaltenixUnitInfo = GetFromUnitType(fromGaltenixUnit, out errorMsg);
            if (fromGaltenixUnitInfo == null)
            {
                return false;
            }

            var toGaltenixUnitInfo = GetFromUnitType(toGaltenixType, out errorMsg);
            if (toGaltenixUnitInfo == null)
            {
                return false;
            }

            return TryConvert(value, fromGaltenixUnitInfo, toGaltenixUnitInfo, out convertedValue, out errorMsg);
        }

        /// <summary>
        /// Reverse of the IFC-to-UnitTypes overload: the source comes from UnitTypes and the target
        /// from an IfcNamedUnit.
        /// </summary>
        public bool TryConvert(double value, UnitTypes fromGaltenixType, IfcNamedUnit toIfcUnitType, out double? convertedValue, out string errorMsg)
        {
            convertedValue = null;
            var fromGaltenixUnitInfo = GetFromUnitType(fromGaltenixType, out errorMsg);
            if (fromGaltenixUnitInfo == null)
            {
                return false;
            }

            var toIfcUnitInfo = GetFromIfcUnit(toIfcUnitType, out errorMsg);
            if (toIfcUnitInfo == null)
            {
                return false;
            }

            return TryConvert(value, fromGaltenixUnitInfo, toIfcUnitInfo, out convertedValue, out errorMsg);
        }


        /// <summary>
        /// SI overload: stores an empty string as the conversion-based name.
        /// </summary>
        private static void set_data_type_as(UnitTypes galtenixUnit, string symbol, Enum unitsNetEnum, string ifcAdbType,
            IfcUnitEnum ifcUnitType, IfcSIUnitName? ifcSiUnitName, IfcSIPrefix? ifcSiPrefix)
        {
            set_data_type_as(galtenixUnit, symbol, unitsNetEnum, ifcAdbType, ifcUnitType, ifcSiUnitName, ifcSiPrefix, string.Empty);
        }

        /// <summary>
        /// Conversion-based overload: leaves SI name and prefix null, so FromSiUnit does not pick
        /// these rows for a named SI unit.
        /// </summary>
        private static void set_data_type_as(UnitTypes galtenixUnit, string symbol, Enum unitsNetEnum, string ifcAdbType,
            IfcUnitEnum ifcUnitType, string ifcConversionBasedUnitName)
        {
            set_data_type_as(galtenixUnit, symbol, unitsNetEnum, ifcAdbType, ifcUnitType, null, null, ifcConversionBasedUnitName);
        }

        /// <summary>
        /// Appends without checking for duplicates, so a repeated UnitTypes value would be hidden
        /// by the earlier row in GetFromUnitType.
        /// </summary>
        private static void set_data_type_as(UnitTypes galtenixUnit, string symbol, Enum unitsNetEnum, string ifcAdbType,
            IfcUnitEnum ifcUnitType, IfcSIUnitName? ifcSiUnitName, IfcSIPrefix? ifcSiPrefix, string ifcConversionBasedUnitName)
        {
            Units.Add(new UnitInfo
            {
                Symbol = symbol,
                UnitsNetUnit = unitsNetEnum,
                Unit = galtenixUnit,
                IfcUnitType = ifcUnitType,
                IfcSiUnitName = ifcSiUnitName,
                IfcSiPrefix = ifcSiPrefix,
                IfcAdbType = ifcAdbType,
                IfcConversionBasedUnitName = ifcConversionBasedUnitName
            });
        }

        /// <summary>
        /// Shared by all public conversions once both rows are resolved. Both rows must be in the
        /// same family; otherwise it returns false without calling UnitsNet.
        /// </summary>
        private bool TryConvert(double value, UnitInfo fromUnit, UnitInfo toUnit, out double? convertedValue, out string errorMsg)
        {
            convertedValue = null;

            if (fromUnit.IfcUnitType != toUnit.IfcUnitType)
            {
                // Example: m to m² gives LENGTHUNIT (m) versus AREAUNIT (m²) in the message.
                errorMsg = string.Format(
                    "Can not convert between two units of different unit types. From: {0} ({1}) To: {2} ({3})",
                    fromUnit.IfcUnitType, fromUnit.Symbol, toUnit.IfcUnitType, toUnit.Symbol);
                return false;
            }

            // One case per family, because UnitsNet needs the matching quantity type (Length,
            // Area, Volume) and unit enum to build a quantity.
            switch (fromUnit.IfcUnitType)
            {
                case IfcUnitEnum.LENGTHUNIT:
                    {
                        // Example: 3 with foot to m gives 3 × 0.3048 = 0.9144.
                        var fromLength = new Length(value, (LengthUnit)fromUnit.UnitsNetUnit);
                        var convertedLength = fromLength.ToUnit((LengthUnit)toUnit.UnitsNetUnit);
                        convertedValue = convertedLength.Value;

                        errorMsg = string.Empty;
                        return true;
                    }
                case IfcUnitEnum.AREAUNIT:
                    {
                        var fromArea = new Area(value, (AreaUnit)fromUnit.UnitsNetUnit);
                        var convertedArea = fromArea.ToUnit((AreaUnit)toUnit.UnitsNetUnit);
                        convertedValue = convertedArea.Value;

                        errorMsg = string.Empty;
                        return true;
                    }
                case IfcUnitEnum.VOLUMEUNIT:
                    {
                        var fromVolume = new Volume(value, (VolumeUnit)fromUnit.UnitsNetUnit);
                        var convertedVolume = fromVolume.ToUnit((VolumeUnit)toUnit.UnitsNetUnit);
                        convertedValue = convertedVolume.Value;

                        errorMsg = string.Empty;
                        return true;
                    }
                // Reached only for a family with no case here; because both rows share a family,
                // checking the source is enough.
                default:
                    errorMsg = string.Format("Not implemented ifc unit type for conversion: {0}", fromUnit.IfcUnitType);
                    return false;
            }
        }

        private UnitInfo GetFromUnitType(UnitTypes toGaltenixType, out string errorMsg)
        {
            // Exact match on the project unit; returns null with a message naming the value when
            // no row was registered for it.
            var toGaltenixUnit = Units.FirstOrDefault(u => u.Unit == toGaltenixType);
            if (toGaltenixUnit == null)
            {
                errorMsg = string.Format("Unable to get unit map for galtenix ifc unit: {0}", toGaltenixType);
                return null;
            }

            errorMsg = string.Empty;
            return toGaltenixUnit;
        }

        private UnitInfo GetFromIfcUnit(IfcNamedUnit fromIfcUnit, out string errorMsg)
        {
            UnitInfo unitInfo;
            // Type pattern dispatch: null is rejected first, the two supported IFC unit kinds go
            // to their own matchers, and any other IfcNamedUnit subtype fails with its ToString in
            // the message.
            switch (fromIfcUnit)
            {
                case null:
                    errorMsg = "fromIfcUnit can not be null.";
                    return null;
                case IfcSIUnit siUnit:
                    unitInfo = FromSiUnit(siUnit, out errorMsg);
                    break;
                case IfcConversionBasedUnit unit:
                    unitInfo = FromConversionBasedUnit(unit, out errorMsg);
                    break;
                default:
                    errorMsg = string.Format("Unknown ifc unit type: {0}", fromIfcUnit);
                    return null;
            }
            
            return unitInfo;
        }

        private UnitInfo FromConversionBasedUnit(IfcConversionBasedUnit conversionUnit, out string errorMsg)
        {
            // Matches only on the name, compared case-insensitively with the invariant culture, so
            // "FOOT" finds the foot row. The unit's declared UnitType is not checked here, but
            // TryConvert still rejects a family mismatch later.
            var convertedUnit = Units.FirstOrDefault(u =>
                u.IfcConversionBasedUnitName != null && u.IfcConversionBasedUnitName.Equals((string)conversionUnit.Name,
                    StringComparison.InvariantCultureIgnoreCase));
            if (convertedUnit == null)
            {
                errorMsg = string.Format("Unable to get unit info for IfcConversionBasedUnit: {0}", conversionUnit.Name);
                return null;
            }
            errorMsg = string.Empty;
            return convertedUnit;
        }

        private UnitInfo FromSiUnit(IfcSIUnit siUnit, out string errorMsg)
        {
            // All three fields must agree. Example: AREAUNIT, SQUARE_METRE, MILLI finds mm², and
            // the same without a prefix finds m².
            var unitInfo =
                Units.FirstOrDefault(
                    u =>
                        u.IfcUnitType == siUnit.UnitType && u.IfcSiUnitName == siUnit.Name &&
                        u.IfcSiPrefix == siUnit.Prefix);
            if (unitInfo != null)
            {
                errorMsg = string.Empty;
                return unitInfo;
            }

            // Formats the unit itself and its UnitType, so the message shows what was looked up
            // without a match.
            errorMsg = string.Format("Unable to get unit info for ifc si unit: {0} {1}", siUnit, siUnit.UnitType);
            return null;
        }
        #endregion Methods
    }

    #endregion UnitManager
}
