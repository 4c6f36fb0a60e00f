using Infrastructure;
using Infrastructure.Data;
using System.Collections.Generic;
using Domain;
using SYVARO.Articles.Services;
using System.Windows.Forms;
using Domain.Services;

namespace SYVARO.Products.Services
{
    /// <summary>
    /// Assigns a product to something
    /// </summary>
    public interface IAssignProduct
    {
        /// <summary>
        /// Returns the result of a product assignment
        /// </summary>
        IAssignProductResult Assign(IProduct product);
    }

    /// <summary>
    /// Outcome of an assignment; when it was rolled back, the affected ids should not be relied on.
    /// </summary>
    public interface IAssignProductResult
    {
        /// <summary>
        /// Gets a boolean value that indicates if the assignment was successful or rolled back
        /// </summary>
        bool IsSuccessfull { get; }
        /// <summary>
        /// Gets a list of occurrence Ids that have been affected by the product assignment
        /// </summary>
        IEnumerable<int> AffectedOccurrenceIds { get; }
    }
}
