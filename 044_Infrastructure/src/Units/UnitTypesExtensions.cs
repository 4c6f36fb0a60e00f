namespace Infrastructure.Units
{
    public static class UnitTypesExtensions
    {
        /// <summary>
        /// The attribute data type of a value measured in this unit.
        /// </summary>
        public static AttributeDataType ToDataType(this UnitTypes type) =>
            UnitTypeManager.IsOfKind(UnitKind.Lengthunit, type) ? AttributeDataType.Length
            : UnitTypeManager.IsOfKind(UnitKind.Areaunit, type) ? AttributeDataType.Area
            : AttributeDataType.Numeric;

    }
}
