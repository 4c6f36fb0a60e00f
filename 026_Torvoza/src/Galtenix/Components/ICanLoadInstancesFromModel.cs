/*
 * Loads the Revit instances in the model that belong to a given element type.
 */
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;

namespace Galtenix.Components
{
    public interface ICanLoadInstancesFromModel
    {
        IEnumerable<RevitInstance> GetAllByItem(RevitElementType item);
    }
}
