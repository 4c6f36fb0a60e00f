/*
 * Value attribute definition that passes empty strings as its first two base arguments and carries
 * a fixed value, set once by the constructor and read-only afterwards.
 */
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DbAttributeStaticValueDefinition : DbValueAttributeDefinition
    {
        public DbAttributeStaticValueDefinition(string databaseAttribute, bool isReadOnly, bool replaceEmptyWithNull, object staticValue, AttributeType attributeType)
            : base(string.Empty, string.Empty, databaseAttribute, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            StaticValue = staticValue;
        }

        public object StaticValue
        {
            get;
            private set;
        }
    }

}
