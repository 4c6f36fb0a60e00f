/*
 * System type adding no members; its constructor passes all three arguments to ModelledBase.
 */
namespace Galtenix.Components.UI.Views.Mapping
{
    public class ModelledSystem : ModelledBase
    {
        public ModelledSystem(string id, string description, int count) : base(id, description, count)
        {
        }
    }
}
