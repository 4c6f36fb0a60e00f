using System.Runtime.InteropServices;
using Vulcan;

namespace Vo.Library
{
	/// <summary>
	/// The program's own icon (windows, dialogs and the tray icon), the ICONROFUS image of the
	/// resource library, loaded by name as the library's other images are.
	/// </summary>
	public class ICONROFUS : Vulcan.VO.Icon
	{
		public ICONROFUS(params __Usual[] args)
			: base(new __Usual((object)new Vulcan.VO.ResourceID((__Usual)"ICONROFUS", (__Usual)Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module))))
		{
		}
	}
}
