/*
 * Plain data holder for a modelled Revit instance with its external id, key and description, plus
 * the external ids of its article and system.
 */
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit.Classes;

namespace Galtenix.Components
{
    public class ModelledInstanceContainer : IModelledInstanceContainer
    {
        public RevitInstance Native { get; set; }

        public ModelledInstanceExtId ExtID { get; set; }

        public ModelledInstanceKey Key { get; set; }

        public string Description { get; set; }

        public ModelledArticleExtId ArticleExtId { get; set; }

        public ModelledSystemExtId SystemExtId { get; set; }
    }
}
