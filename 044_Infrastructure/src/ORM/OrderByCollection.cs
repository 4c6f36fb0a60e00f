/*
 * Holds sort instructions, each pairing an attribute's string id with a direction and, when built
 * from one, the attribute definition itself.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
	public sealed class OrderByCollection : List<OrderByDescription>
	{
	}

	public sealed class OrderByDescription
	{
		/// <summary>
		/// Leaves every property unset, for use with an object initializer.
		/// </summary>
		public OrderByDescription()
		{
		}

		public OrderByDescription(string stringId, OrderByDirection direction)
		{
			this.StringId = stringId;
			this.Direction = direction;
		}

        public OrderByDescription(IAttributeDefinition definition, OrderByDirection direction)
            : this(definition.StringId, direction)
        {
            // Only a DbAttributeDefinition is kept here; any other definition leaves
            // AttributeDefinition null, although StringId is still set.
            this.AttributeDefinition = definition as DbAttributeDefinition;
        }

        public OrderByDescription(DbAttributeDefinition definition, OrderByDirection direction)
            : this(definition.StringId, direction)
        {
            this.AttributeDefinition = definition;
        }

        /// <summary>
        /// Set only by the definition constructors; changing StringId afterwards does not update
        /// it.
        /// </summary>
        public DbAttributeDefinition AttributeDefinition { get; private set; }
		public string StringId { get; set; }

		/// <summary>The attribute to sort by, named as an initializer names it.</summary>
		public string Expression { get => StringId; set => StringId = value; }
		public OrderByDirection Direction { get; set; }
	}
}
