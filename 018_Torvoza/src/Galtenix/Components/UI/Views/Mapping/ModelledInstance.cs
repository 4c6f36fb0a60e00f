/*
 * A single modelled element shown as a row; the base count is fixed at one.
 */
using Autodesk.Revit.UI;
using Integration.Components;
using Integration.Components.Concepts;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class ModelledInstance:ModelledBase
    {
        public ModelledInstance(string id, string description)
            :base(id, description, 1)
        {
            Id = id;
            Description = description;
        }
    }
}
