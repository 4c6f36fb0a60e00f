/*
 * Describes one filter condition on an attribute definition as an operator plus a value, with "="
 * as the default operator.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public sealed class DbFilterAttribute : Attribute<DbAttributeDefinition>
    {
        public DbFilterAttribute(DbAttributeDefinition definition) : base(definition)
        {
            InLoad = true;
            Operator = "=";
        }

        public DbFilterAttribute(DbAttributeDefinition definition, string compareOperator, object value)
            : this(definition)
        {
            Value = value;
            Operator = compareOperator;
        }

        /// <summary>
        /// A null value picks "IS", because in SQL a comparison with = NULL never matches.
        /// </summary>
        public DbFilterAttribute(DbAttributeDefinition definition, object value)
            : this(definition, value != null ? @"=" : @"IS", value)
        {
        }

        public string Operator
        {
            get; set;
        }
    }
}
