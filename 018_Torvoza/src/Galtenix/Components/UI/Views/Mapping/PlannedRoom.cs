/*
 * Room type adding no members; roomId, description and count go straight to PlannedBase.
 */
namespace Galtenix.Components.UI.Views.Mapping
{
    public class PlannedRoom : PlannedBase 
    { 
        public PlannedRoom(string roomId, string description, int count) : base(roomId, description, count)
        {
        }
    }
}
