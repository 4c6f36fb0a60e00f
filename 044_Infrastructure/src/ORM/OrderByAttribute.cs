/*
 * Holds an attribute definition to sort on and an optional direction. When built with only a
 * definition, Direction is null, and neither value can change after construction.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    internal class OrderByAttribute
    {
        #region Fields

        private readonly OrderByDirection? _direction;

        #endregion

        #region Constructors

        public OrderByAttribute(DbAttributeDefinition definition)
        {
            Definition = definition;
            _direction = null;
        }

        public OrderByAttribute(DbAttributeDefinition definition, OrderByDirection direction)
        {
            Definition = definition;
            _direction = direction;
        }

        #endregion

        #region Properties

        public DbAttributeDefinition Definition { get; }
        public OrderByDirection? Direction => _direction;

        #endregion
    }
}
