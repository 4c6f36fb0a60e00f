/*
 * Leaf row wrapping one modelled instance with a count of one; the preview column shows it without
 * an image.
 */
using Integration.Components.Concepts;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class SingleItem : GroupOrSingleItem
    {
        public SingleItem(string id, string descripion)
        {
            Modelled = new ModelledInstance(id, descripion);
        }

        public ModelledInstance Modelled { get; protected set; }
    }
}
