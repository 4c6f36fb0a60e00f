// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: the runtime's own
// Win32 GDI entry points (Windows only; nothing calls them on this machine's tests).
using System.Runtime.InteropServices;

namespace Vulcan.__VOWin32APILibrary
{
	public static unsafe class Functions
	{
		[DllImport("user32.dll", CharSet = CharSet.Ansi)] public static extern void* LoadBitmap(void* hInstance, __Psz lpBitmapName);
		[DllImport("gdi32.dll")] public static extern bool DeleteObject(void* hObject);
	}
}
