/*
 * Database attribute definition that also carries a fixed value, set only by the constructor, and
 * passes an empty label and relation alias to its base.
 */
using System;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes.Attribute {
    public class DbAttributeStaticValueDefinition : DbValueAttributeDefinition {
        public DbAttributeStaticValueDefinition(string databaseAttribute, bool isReadOnly, bool replaceEmptyWithNull, object staticValue, AttributeType attributeType)
            : base(string.Empty, string.Empty, databaseAttribute, isReadOnly, replaceEmptyWithNull, attributeType) {
            this.StaticValue = staticValue;
        }

        public object StaticValue { get; private set; }
    }
}
