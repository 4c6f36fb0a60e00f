using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
	/// <summary>
	/// Null-object catalogue: offers no attributes, and every descriptor lookup returns null.
	/// </summary>
	public sealed class EmptyAvailableAttributeHierarchyBuilder : IAvailableAttributeHierarchyBuilder
	{
		public IEnumerable<IGroupDescriptor> GetAvailableAttributes()
		{
			return Enumerable.Empty<IGroupDescriptor>();
		}

		public IEnumerable<IAttributeDescriptor> GetAvailableAttributesAsFlatList()
		{
			return Enumerable.Empty<IAttributeDescriptor>();
		}

		public IAttributeDescriptor GetAttributeDescriptor(string id)
		{
			return null;
		}
	}
}
