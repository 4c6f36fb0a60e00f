using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Integration.Concepts
{
    /// <summary>
    /// Represents the items that have more than one representation within galtenix and the model
    /// </summary>
    public interface IDuplicateItemsContainer
    {
        /// <summary>
        /// The items with different identifiers in galtenix that are represented by the
        /// same element in the model.
        /// </summary>
        IEnumerable<IDbItem> DuplicateGaltenixItems { get; }
        /// <summary>
        /// The elements with different identifiers in the model that are represented by the
        /// same element in galtenix.
        /// </summary>
        IEnumerable<IExternalItem> DuplicateExternalApplicationItems { get; }
    }
}
