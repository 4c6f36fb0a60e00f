using System;
using Languages;

//  ReSharper disable once CheckNamespace
namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     The extension to assign a value to a serial column
    /// </summary>
    public class DbSerialAttributeDefinition: DbValueAttributeDefinition
    {
        /// <summary>
        /// Serial columns are read-only Id attributes and always returned after saving, so the
        /// database-assigned key reaches the item.
        /// </summary>
        public DbSerialAttributeDefinition(FormattableString labelFormat,
                                           string relationAlias, string databaseAttributeName) :
            base(labelFormat, relationAlias, databaseAttributeName, true, false, new AttributeType(AttributeDataType.Id))
        {
            // Needed because a serial key is not known until the database has generated it.
            IsReturningAttribute = true;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DbSerialAttributeDefinition" /> class.
        ///     For serial definitions, the StringId given for Id column, will then be re-used as DbFieldName.
        ///     This also corresponds to a ResultAttribute value that is the mapping's target
        /// </summary>
        /// <seealso cref="DbValueAttributeDefinition" />
        public DbSerialAttributeDefinition(string databaseAttributeName):
            this(Language.Empty, string.Empty, databaseAttributeName)
        {
        }
    }
}
