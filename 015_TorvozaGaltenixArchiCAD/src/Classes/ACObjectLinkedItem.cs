/*
 * Closes the generic linked item over ACObjectItem and adds no behaviour of its own.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public class ACObjectLinkedItem : ACLinkedItem<ACObjectItem>
    {
        public ACObjectLinkedItem()
        {
        }
    }
}
