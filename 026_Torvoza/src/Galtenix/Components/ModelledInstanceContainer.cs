using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;


namespace Galtenix.Components
{
    /// <summary>
    /// Wraps modelled instance placed within modelled room.
    /// </summary>
    public class ModelledInstanceContainer : IModelledInstanceContainer
    {
        /// <summary>
        /// All values are set once here and the properties are read-only.
        /// </summary>
        public ModelledInstanceContainer(RevitInstance native, ModelledInstanceExtId extId, ModelledInstanceKey key, 
            string description, ModelledSystemExtId systemExtId)
        {
            this.Native = native;
            this.ExtId = extId;
            this.Key = key;
            this.Description = description;
            this.SystemExtId = systemExtId;
        }


        /// <summary>
        /// Label of the native instance.
        /// </summary>
        public string Label
        {
            get { return Native.Label; }
        }
        public string UniqueId
        {
            get { return Native.UniqueId; }
        }


        /// <summary>
        /// Native instance.
        /// </summary>
        public RevitInstance Native { get; }

        /// <summary>
        /// Directly defined external ID.
        /// </summary>
        public ModelledInstanceExtId ExtId { get; }

        /// <summary>
        /// Value of the instance key.
        /// </summary>
        public ModelledInstanceKey Key { get; }

        /// <summary>
        /// Value of the instance description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Value of the instance article ID.
        /// </summary>
        public ModelledArticleExtId ArticleExtId
        {
            get
            {
                // Cast fails if the native element type does not implement IExternalItem.
                return (ModelledArticleExtId)((IExternalItem)Native.ElementType).Id;
            }
        }

        public ModelledSystemExtId SystemExtId { get; }

        
    }
}
