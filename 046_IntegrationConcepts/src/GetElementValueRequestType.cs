/*
 * Immutable carrier saying how a value should be requested: the target data type, the unit, and a
 * precision that may be left null.
 */
namespace Integration.Concepts
{
    using Infrastructure;
    using Infrastructure.Units;

    using Integration.Concepts.Model;

    public class GetElementValueRequestType : IGetElementValueRequestType
    {
        public GetElementValueRequestType(AttributeDataType attributeDataType, UnitTypes unitType, int? precision)
        {
            RequestDataType = attributeDataType;
            RequestUnitType = unitType;
            Precision = precision;
        }

        public AttributeDataType RequestDataType { get; }

        public UnitTypes RequestUnitType { get; }

        public int? Precision { get; }
    }
}
