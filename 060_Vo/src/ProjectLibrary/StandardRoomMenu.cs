/*
 * Menu that exposes the _Menu field oStdRoom through the read-only StdRoomMenu property. The field
 * starts null, and this class never assigns it.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class StandardRoomMenu : _Menu
	{
		protected _Menu oStdRoom = null;

		public virtual _Menu StdRoomMenu
		{
			get
			{
				var result = oStdRoom;
				return result;
			}
		}
	}
}
