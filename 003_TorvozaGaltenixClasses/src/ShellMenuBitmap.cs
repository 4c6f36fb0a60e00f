using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

/// <summary>
/// The project's bitmap in the shell menu (Project.Bitmap): the image resource named
/// SHELLMENUBITMAP of the module, looked up like the Resource_* classes of the resources part.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ShellMenuBitmap : Bitmap
{
	[ClipperCallingConvention(new string[] { })]
	public ShellMenuBitmap(params __Usual[] uParams)
		: base(__Usual.op_Implicit(new ResourceID("SHELLMENUBITMAP", Marshal.GetHINSTANCE(typeof(ShellMenuBitmap).Module))))
	{
	}
}
