/*
 * Occurrence with an integer id, a gross quantity and an article; GetValue reads any attribute
 * value by its definition and returns it as object.
 */
using System;
using Infrastructure.ORM.Attribute;

namespace Integration.Components
{
    public interface IOccurrence : IEquatable<IOccurrence>
    {
        int UniqueId { get; }
        int GrossQuantity { get; }
		IArticle Article { get; }
		object GetValue(AttributeDefinition attributeDefinition);
	}
}
