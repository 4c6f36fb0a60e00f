using System;
using Vulcan;
using Vulcan.Internal;

namespace Vulcan
{
	//Custom for WPF apps! Need to hack messages to WPF-windows so tabs etc. work as in WinForms!
	public class VOWinFormApp_WpfHack : VOWinFormApp
	{
		public VOWinFormApp_WpfHack(params Vulcan.__Usual[] args) : base(args) { }


		/// <summary>
		/// Before dispatch
		/// </summary>
		/// <param name="hWnd">IntPtr value as HWND</param>
		/// <param name="uMsg">Numeric value</param>
		/// <param name="wParam">Numeric value</param>
		/// <param name="lParam">Numeric value</param>
		[ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam" })]
		public override unsafe __Usual BeforeDispatch(params __Usual[] args)
		{
			var hWnd = args.Length > 0 ? args[0] : __Usual._NIL;
			var uMsg = args.Length > 1 ? args[1] : __Usual._NIL;
			var wParam = args.Length > 2 ? args[2] : __Usual._NIL;
			var lParam = args.Length > 3 ? args[3] : __Usual._NIL;

			__Usual result;
			// 0x100 is WM_KEYDOWN; every other message is passed on unchanged.
			if (uMsg == 0x100) {
				System.Windows.Forms.Message vMsg = new System.Windows.Forms.Message();
				vMsg.HWnd = (IntPtr)hWnd;
				vMsg.Msg = (int) uMsg;
				vMsg.WParam = (IntPtr)(int)wParam;
				vMsg.LParam = (IntPtr)(int)lParam;
				System.Windows.Forms.Control oWin = null;
				// Walks up the parents until a WinForms control owns a handle; reaching the top
				// without one lets the message through.
				while (oWin is null)
				{
					oWin = System.Windows.Forms.Control.FromHandle((IntPtr)hWnd);
					hWnd = (IntPtr)VulcanVOWin32APILibrary.Functions.GetParent((void*)hWnd);
					if ((IntPtr)hWnd == IntPtr.Zero) {
						return true;
					}
				}
				// A false return lets normal dispatch go ahead; with Tab (0x09) handled by
				// preprocessing, dispatch still goes ahead only while Ctrl is held.
				if (!oWin.PreProcessMessage(ref vMsg)) {
					result = true;
				}
				else if (wParam == 0x09) {
					// 17 = VK_CONTROL
					if (VulcanVOWin32APILibrary.Functions.GetAsyncKeyState(17) < 0) {
						result = true;
					} else {
						result = false;
					}
				} else if (wParam == 0x20 && oWin.GetType() == typeof(System.Windows.Forms.Integration.ElementHost)) {  //build in hack for image-handling in VO
					result = false;
				}
				else {
					result = true;
				}
   			}
   			else {
   				result = true;
   			}
   			return result;
   		}

	}
}
