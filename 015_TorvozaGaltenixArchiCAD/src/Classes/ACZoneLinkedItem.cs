/*
 * Closes the generic linked item over AcZoneItem and adds no members of its own.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public class ACZoneLinkedItem : ACLinkedItem<AcZoneItem>
    {
        public ACZoneLinkedItem()
        {
        }
    }
}
