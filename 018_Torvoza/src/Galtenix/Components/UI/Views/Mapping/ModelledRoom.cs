/*
 * Room type that forwards id, description and count unchanged to ModelledBase.
 */
namespace Galtenix.Components.UI.Views.Mapping
{
    public class ModelledRoom : ModelledBase
    {
        public ModelledRoom(string id, string description, int count) : base(id, description, count)
        {
        }
    }
}
