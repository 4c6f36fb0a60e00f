/*
 * Exposes a domain article through the IArticle view, passing Id, Number and NumberAndName
 * straight through from the wrapped object.
 */
using System;
using Integration.Components.Updating.Occurrences;
using Domain;

namespace Integration.Components
{
    public class Article : IArticle, IEquatable<IArticle>
    {
        private readonly Domain.Article container;

        public Article(Domain.Article container)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));
            this.container = container;
        }

        public int Id => container.Id;
        public string Number => container.Number;
        public string NumberAndName => container.NumberAndName;

        /// <summary>
        /// Two different objects count as equal only when both share the same positive Id. With Id
        /// 0 or below, only the same reference is equal, so unsaved articles never match each
        /// other.
        /// </summary>
        public bool Equals(IArticle other) =>
            ReferenceEquals(this, other) ||
            other != null &&
            Id > 0 &&
            Equals(Id, other.Id);

        public override bool Equals(object obj) => obj is IArticle && Equals((IArticle)obj);
        /// <summary>
        /// Hashes on Id, which fits Equals because equal articles always share an Id.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();
    }
}
