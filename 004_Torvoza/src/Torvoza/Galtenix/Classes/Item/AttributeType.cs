/*
 * Pairs a display unit type with the storage type that Attribute uses to hold the value. The
 * unit-only constructor derives storage from the unit and gives decimal units a precision of 2.
 * Units it does not list, such as Hidden, leave StorageType at its enum default. The two-argument
 * constructor sets both types directly and leaves DecimalPrecision at 0, so decimal values stored
 * through it are rounded to whole numbers.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item {
    public class AttributeType {
        public AttributeType(AttributeUnitType formatType) {
            this.UnitType = formatType;
            switch (this.UnitType) {
                case AttributeUnitType.Text:
                case AttributeUnitType.Date:
                case AttributeUnitType.DateTime:
                    this.StorageType = AttributeStorageType.Text;
                    break;
                case AttributeUnitType.Area:
                case AttributeUnitType.Length:
                case AttributeUnitType.Numeric:
                    this.StorageType = AttributeStorageType.Decimal;
                    this.DecimalPrecision = 2; // default
                    break;
                case AttributeUnitType.Logic:
                    this.StorageType = AttributeStorageType.Boolean;
                    break;
                case AttributeUnitType.ID:
                case AttributeUnitType.ForeignKeyID:
                case AttributeUnitType.Integer:
                    this.StorageType = AttributeStorageType.Int;
                    break;
            }
        }

        public AttributeType(AttributeStorageType idAttributeStorageType, AttributeUnitType idType) {
            this.UnitType = idType;
            this.StorageType = idAttributeStorageType;
        }
        
        public AttributeStorageType StorageType { get; protected set; }
        public int DecimalPrecision { get; set; }
        public bool IsInternal { get { return this.UnitType == AttributeUnitType.Hidden || this.UnitType == AttributeUnitType.ForeignKeyID; } }
        public AttributeUnitType UnitType { get; protected set; }
    }
}
