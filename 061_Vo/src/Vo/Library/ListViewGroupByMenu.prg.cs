/*
 * Menu subclass that calls the base constructor with no arguments and adds nothing else.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ListViewGroupByMenu : Vulcan.VO.Menu
	{
		public ListViewGroupByMenu() : base(new __Usual[0])
		{
		}
	}
}
