using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit.Classes;


namespace Galtenix.Components
{
    /// <summary>
    /// Wraps modelled room element with loaded information.
    /// </summary>
    public class ModelledRoomContainer : IModelledRoomContainer
    {
        /// <summary>
        /// Native Revit instance.
        /// </summary>
        public RevitSpatialElement Native { get; set; }

        /// <summary>
        /// External ID of room.
        /// </summary>
        public ModelledRoomExtId ExtID { get; set; }

        /// <summary>
        /// Key of room.
        /// </summary>
        public ModelledRoomKey Key { get; set; }

        /// <summary>
        /// Instance which placed the room.
        /// </summary>
        public ModelledInstanceExtId InstanceExtId { get; set; }

        /// <summary>
        /// Description of room.
        /// </summary>
        public string Description { get; set; }

    }
}
