/*
 * Settable property bag linking a Revit spatial element to its room external id, room key,
 * instance external id and description.
 */
using Torvoza.Galtenix.Revit.Classes;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;

namespace Galtenix.Components {
    public class ModelledRoomContainer : IModelledRoomContainer {
        public RevitSpatialElement Native { get; set; }
        public ModelledRoomExtId ExtID { get; set; }
        public ModelledRoomKey Key { get; set; }
        public ModelledInstanceExtId InstanceExtId { get; set; }
        public string Description { get; set; }
    }
}
