/*
 * Describes the data type, unit type and optional precision wanted when an element value is
 * requested.
 */
using Infrastructure;
using Infrastructure.Units;

namespace Integration.Concepts.Model
{
    public interface IGetElementValueRequestType 
    {
        AttributeDataType RequestDataType { get; }
        UnitTypes RequestUnitType { get; }

        int? Precision { get; }
    }
}
