/*
 * Binds the linked-item base to class types implementing IExternalItem and adds only a
 * parameterless constructor.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ACLinkedItem<TArchiCadExternalItem> : LinkedItemBase<TArchiCadExternalItem> where TArchiCadExternalItem : class, IExternalItem
    {
        public ACLinkedItem()
        {
        }
    }
}
