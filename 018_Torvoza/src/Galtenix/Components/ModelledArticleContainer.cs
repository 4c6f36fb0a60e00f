/*
 * Plain data holder that pairs a Revit element type with its modelled article external id, key and
 * description, with no logic of its own.
 */
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit.Classes;

namespace Galtenix.Components
{
    public class ModelledArticleContainer : IModelledArticleContainer
    {
        public RevitElementType Native { get; set; }

        public ModelledArticleExtId ExtID { get; set; }

        public ModelledArticleKey Key { get; set; }

        public string Description { get; set; }
    }
}
