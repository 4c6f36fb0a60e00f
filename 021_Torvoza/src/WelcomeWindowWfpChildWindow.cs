/*
 * Hosts the welcome screen as a WPF child window with no caption, sizing border, minimize and
 * maximize boxes, system menu or edge decorations. It sets the flag that stops the base Show from
 * restoring or clamping a saved placement. It swallows keyboard system-menu commands and re-shows
 * itself when it gains focus while maximized.
 */
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using ProjectWindow = Torvoza.Galtenix.ProjectWindow;

public class WelcomeWindowWfpChildWindow : WpfChildWindow
{
	private const int GWL_STYLE = -16;
	private const int GWL_EXSTYLE = -20;

	private const int WS_CAPTION = 0x00C00000;
	private const int WS_SIZEBOX = 0x00040000;
	private const int WS_MINIMIZE = 0x20000000;
	private const int WS_MAXIMIZE = 0x01000000;
	private const int WS_SYSMENU = 0x00080000;

	private const int WS_EX_DLGMODALFRAME = 0x00000001;
	private const int WS_EX_CLIENTEDGE = 0x00000200;
	private const int WS_EX_STATICEDGE = 0x00020000;

	private const uint WM_SYSCOMMAND = 0x0112;
	private const uint SC_KEYMENU = 0xF100;

	public unsafe WelcomeWindowWfpChildWindow(ProjectWindow oMainWin, System.Windows.Controls.UserControl oUserControl)
		: base(oMainWin, __Usual.op_Implicit(oUserControl))
	{
		// Makes WpfChildWindow.Show skip the registry placement block, so only the base Show runs.
		lIgnoreRegistry = true;

		this.Caption = Languages.Language.GetLang("LANG_WELCOME_WINDOW");
		void* Handle = this.Handle();
		int dwStyle = Win32.GetWindowLong(Handle, GWL_STYLE);
		// Clears each style bit individually and keeps every other bit as it was.
		dwStyle = dwStyle & ~WS_CAPTION & ~WS_SIZEBOX & ~WS_MINIMIZE & ~WS_MAXIMIZE & ~WS_SYSMENU;
		Win32.SetWindowLong(Handle, GWL_STYLE, dwStyle);

		int dwExStyle = Win32.GetWindowLong(Handle, GWL_EXSTYLE);
		dwExStyle = dwExStyle & ~WS_EX_DLGMODALFRAME & ~WS_EX_CLIENTEDGE & ~WS_EX_STATICEDGE;
		Win32.SetWindowLong(Handle, GWL_EXSTYLE, dwExStyle);
	}

	public override __Usual Dispatch(params __Usual[] aArgs)
	{
		__Usual oE = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(__Usual);

		Event oEvent = (Event)__Usual.ToObject(oE);

		// SC_KEYMENU is the system-menu request sent by a keystroke; returning NIL drops it, so
		// that keystroke cannot open a menu on this borderless window.
		if (oEvent.Message == WM_SYSCOMMAND && oEvent.wParam == SC_KEYMENU)
		{
			return __Usual._NIL;
		}
		else
		{
			return base.Dispatch(oEvent);
		}
	}

	public override __Usual FocusChange(params __Usual[] aArgs)
	{
		__Usual oFocusChangeEvt = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(__Usual);

		// Handles only focus gains; the base FocusChange is never called.
		if ((bool)RT.IVarGet(__Usual.ToObject(oFocusChangeEvt), "GotFocus"))
		{
			if ((bool)this.IsZoomed())
			{
				// Because lIgnoreRegistry is set, this goes straight to the base Show with state
				// 0.
				this.Show(0);
			}
		}

		return __Usual._NIL;
	}
}
