/*
 * Settable property bag for a Revit space. It reuses the room id and key types for its external id
 * and key.
 */
using Torvoza.Galtenix.Revit.Classes;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;

namespace Galtenix.Components {
    public class ModelledSpaceContainer : IModelledSpaceContainer {
        public RevitSpatialElement Native { get; set; }
        public ModelledRoomExtId ExtID { get; set; }
        public ModelledRoomKey Key { get; set; }
        public ModelledInstanceExtId InstanceExtId { get; set; }
        public string Description { get; set; }
    }
}
