/*
 * System type adding no members; systemId, description and count go straight to PlannedBase.
 */
namespace Galtenix.Components.UI.Views.Mapping
{
    public class PlannedSystem : PlannedBase
    {
        public PlannedSystem(string systemId, string description, int count) : base(systemId, description, count)
        {
        }
    }
}
