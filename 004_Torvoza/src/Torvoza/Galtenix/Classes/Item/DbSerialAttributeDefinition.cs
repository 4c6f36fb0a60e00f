/*
 * Defines a database-generated ID attribute marked as returned by the database; the one-argument
 * form leaves label and relation alias empty.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public class DbSerialAttributeDefinition : DbValueAttributeDefinition
    {

        public DbSerialAttributeDefinition(string label, string relationAlias, string databaseAttributeName)
            : base(label, relationAlias, databaseAttributeName, true, false, new AttributeType(AttributeUnitType.ID))
        {
            IsReturningAttribute = true;
        }

        public DbSerialAttributeDefinition(string databaseAttributeName) : this(string.Empty, string.Empty, databaseAttributeName)
        {  
        }
    }
}
