using Integration.Components;

using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit.Classes;


namespace Galtenix.Components
{
    /// <summary>
    /// Wraps loaded modelled article.
    /// </summary>
    public class ModelledArticleContainer : IModelledArticleContainer
    {
        /// <summary>
        /// Native Revit object.
        /// </summary>
        public RevitElementType Native { get; set; }


        /// <summary>
        /// Name of a Revit family.
        /// </summary>
        public string Label
        {
            // Label and UniqueId come from Native, so Native must be set before they are read.
            get { return this.Native.Label; }
        }

        /// <summary>
        /// Natively set unique Revit identifier.
        /// </summary>
        public string UniqueId
        {
            get { return this.Native.UniqueId; }
        }

        /// <summary>
        /// External ID of article.
        /// </summary>
        public ModelledArticleExtId ExtID { get; set; }

        /// <summary>
        /// Key of article.
        /// </summary>
        public ModelledArticleKey Key { get; set; }

        /// <summary>
        /// Description of article.
        /// </summary>
        public string Description { get; set; }
    }
}
