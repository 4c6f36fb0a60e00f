/*
 * Loads unit definitions once into a dictionary keyed by id and answers lookups from it, returning
 * null for unknown ids. Static helpers classify unit enum values by numeric range and map them to
 * attribute data types.
 */
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Units
{
    public class UnitTypeInfo
    {
        public UnitTypeInfo(int id, string symbol, int baseTypeId, decimal conversionFactory)
        {
            Id = id;
            Symbol = symbol;
            BaseTypeId = baseTypeId;
            ConversionFactory = conversionFactory;
        }

        public int Id { get; }

        public string Symbol { get; }

        public int BaseTypeId { get; }

        public decimal ConversionFactory { get; }
    }

    public class UnitTypeManager : IUnitTypeManager
    {
        private readonly IDictionary<int, UnitTypeInfo> unitTypeInfos;

        public UnitTypeManager(IUnitTypeInfoLoader loader)
        {
            unitTypeInfos = new Dictionary<int, UnitTypeInfo>();

            // ToList runs the loader fully first. Dictionary.Add throws ArgumentException if two
            // entries share an Id, so the constructor fails on duplicates.
            loader.Load().ToList().ForEach(i => { unitTypeInfos.Add(i.Id, i); });
        }

        public static bool IsOfKind(UnitKind kind, UnitTypes type)
        {
            // The ranges are length 1-9, area 10-19, volume 20-29, time 40-49 and mass 80-89,
            // while number matches only 71. For example, 15 is area, and 0, 35 or 70 match no
            // kind.
            var t = (int)type;
            if (kind == UnitKind.Lengthunit && t > 0 && t < 10)
            {
                return true;
            }

            if (kind == UnitKind.Areaunit && t >= 10 && t < 20)
            {
                return true;
            }

            if (kind == UnitKind.Volumeunit && t >= 20 && t < 30)
            {
                return true;
            }

            if (kind == UnitKind.Timeunit && t >= 40 && t < 50)
            {
                return true;
            }

            if (kind == UnitKind.Number && t == 71)
            {
                return true;
            }

            if (kind == UnitKind.Massunit && t >= 80 && t < 90)
            {
                return true;
            }

            return false;
        }

        public static AttributeDataType ToDataType(UnitTypes unitType)
        {
            if (IsOfKind(UnitKind.Lengthunit, unitType))
            {
                return AttributeDataType.Length;
            }

            if (IsOfKind(UnitKind.Areaunit, unitType))
            {
                return AttributeDataType.Area;
            }

            // Everything that is not length or area, including volume, time and mass, maps to
            // Numeric.
            return AttributeDataType.Numeric;
        }

        /// <summary>
        /// The enum's int value is the dictionary key, so the enum values must match the Id values
        /// the loader supplies.
        /// </summary>
        public UnitTypeInfo GetUnitTypeInfo(UnitTypes unitType)
        {
            var unitTypeId = (int)unitType;

            if (unitTypeInfos.TryGetValue(unitTypeId, out var value))
            {
                return value;
            }

            return null;
        }
    }
}
