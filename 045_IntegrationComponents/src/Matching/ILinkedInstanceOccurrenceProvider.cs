using System.Collections.Generic;

namespace Integration.Components.Matching
{
    public interface ILinkedInstanceOccurrenceProvider<out TOut>
    {
        /// <summary>
        /// Returns the linked pairs within the current scope.
        /// </summary>
        IEnumerable<TOut> GetWithinScope();
    }
}

namespace Integration.Components.Matching
{
    /// <summary>
    /// The provider of linked instance and occurrence pairs, as the program binds it.
    /// </summary>
    public interface ILinkedInstanceOccurrenceProvider : ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence>, IProvideWithMany<LinkedInstanceOccurrence>
    {
    }
}
