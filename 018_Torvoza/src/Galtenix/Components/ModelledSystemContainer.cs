/*
 * Holds one loaded MEP system with its unique id, configured key, discipline and label, as filled
 * in by ModelledSystemLoader.
 */
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit.Classes;
using Integration.Components;
using Integration.Components.Concepts;

namespace Galtenix.Components
{
    public class ModelledSystemContainer : IModelledSystemContainer
    {
        public RevitSystem Native { get; set; }

        public ModelledSystemExtId ExtID { get; set; }

        public ModelledSystemKey Key { get; set; }

        public Discipline Discipline { get; set; }

        public string Description { get; set; }
    }
}
