/*
 * Exposes a domain occurrence through the IOccurrence view. It reads its id, quantity and
 * attribute values from the wrapped object and wraps the occurrence's article on first request.
 */
using System;
using Domain;
using Integration.Components.Updating.Occurrences;
using Infrastructure.ORM.Attribute;

namespace Integration.Components
{
    public class Occurrence : IOccurrence, IEquatable<IOccurrence>
    {
        private readonly Domain.Occurrence container;
        private IArticle article;

        public Occurrence(Domain.Occurrence container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public int UniqueId => container.UniqueId;
        public int GrossQuantity => container.Quantity;

        /// <summary>
        /// The wrapper is created on first access and cached after that. If the domain article is
        /// null, the Article constructor throws ArgumentNullException at that point.
        /// </summary>
        public IArticle Article => article ?? (article = new Article(container.Article));
        public object GetValue(AttributeDefinition attributeDefinition) => container.GetValue(attributeDefinition);

        /// <summary>
        /// Any nonzero UniqueId is enough for equality, including negative ones, unlike Article,
        /// which needs Id greater than zero. With UniqueId 0, only the same reference is equal.
        /// </summary>
        public bool Equals(IOccurrence other) => 
            ReferenceEquals(this, other) || 
            other != null && 
            UniqueId != 0 && 
            Equals(UniqueId, other.UniqueId);

        public override bool Equals(object obj) => obj is IOccurrence && Equals((IOccurrence)obj);
        public override int GetHashCode() => UniqueId.GetHashCode();
    }
}
