using System.Collections.Generic;
using Torvoza.Galtenix.Revit.Classes;

namespace Galtenix.Components
{
    /// <summary>
    /// Represents an interface for loading instances from a Revit model based on the provided RevitElementType item.
    /// </summary>
    public interface ICanLoadInstancesFromModel
    {
        /// <summary>
        /// Gets all instances from a Revit model based on the provided RevitElementType item.
        /// </summary>
        /// <param name="item">The RevitElementType item to retrieve instances for.</param>
        /// <returns>A collection of RevitInstance objects representing the instances.</returns>
        IEnumerable<RevitInstance> GetAllByItem(RevitElementType item);
    }
}
