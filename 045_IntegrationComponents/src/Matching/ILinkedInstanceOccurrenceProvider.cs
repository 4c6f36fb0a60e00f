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
