using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit.Classes;

namespace Galtenix.Components
{
    /// <summary>
    /// Wraps modelled space element with loaded information.
    /// </summary>
    public class ModelledSpaceContainer : IModelledSpaceContainer
    {
        /// <summary>
        /// Native Revit instance.
        /// </summary>
        public RevitSpatialElement Native { get; set; }

        /// <summary>
        /// External ID of space.
        /// </summary>
        public ModelledRoomExtId ExtID { get; set; }

        /// <summary>
        /// Key of space.
        /// </summary>
        public ModelledRoomKey Key { get; set; }

        /// <summary>
        /// Instance which placed the space.
        /// </summary>
        public ModelledInstanceExtId InstanceExtId { get; set; }

        /// <summary>
        /// Description of space.
        /// </summary>
        public string Description { get; set; }

    }
}
