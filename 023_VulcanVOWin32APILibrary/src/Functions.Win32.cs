/*
 * Declares P/Invoke bindings for window, menu, dialog, drawing, image list, timing and ODBC calls,
 * along with the Win32 constants their callers pass. It also holds a class that reads a DLL's file
 * version. Handles, structures and buffers cross as raw pointers, so every caller has to run in an
 * unsafe context, and strings are passed as __Psz. WinDLLVersion makes no Win32 call of its own:
 * it finds the file and reads its version resource through FileVersionInfo.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

#pragma warning disable 1591

namespace VulcanVOWin32APILibrary
{
	// The Win32 entry points that this library's wrappers call (user32, kernel32, comctl32,
	// oleaut32, odbc32). They only work on Windows; nothing calls them on this machine's tests.
	public sealed unsafe partial class Functions
	{
		/// <summary>
		/// These values come from the Win32 headers. TVGN_CARET asks a tree view for its selected
		/// item, which TreeView_GetSelection below relies on.
		/// </summary>
		public const uint TVGN_NEXT = 1, TVGN_PREVIOUS = 2, TVGN_FIRSTVISIBLE = 5, TVGN_PREVIOUSVISIBLE = 7, TVGN_CARET = 9;
		public const ushort SQL_DELETE = 3;
		/// <summary>
		/// DM_GETDEFID and DM_SETDEFID sit at WM_USER (0x400) and WM_USER+1. When a dialog has a
		/// default button, DM_GETDEFID returns DC_HASDEFID in the high word and the button id in
		/// the low word. TVM_SETBKCOLOR is TV_FIRST, 0x1100, plus 29.
		/// </summary>
		public const uint BS_DEFPUSHBUTTON = 1, DC_HASDEFID = 0x534B, DM_GETDEFID = 0x400, DM_SETDEFID = 0x401, TVM_SETBKCOLOR = 0x111D;
		public const int GWL_STYLE = -16;
		/// <summary>
		/// These flags combine by OR; for example, MB_YESNO | MB_ICONQUESTION gives 0x24.
		/// </summary>
		public const uint MB_OKCANCEL = 1, MB_YESNOCANCEL = 3, MB_YESNO = 4, MB_ICONQUESTION = 0x20, MB_ICONEXCLAMATION = 0x30;
		/// <summary>
		/// SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED gives 0x27. That combination
		/// keeps position, size and z-order and only makes Windows recompute the frame after a
		/// style change.
		/// </summary>
		public const uint SWP_NOSIZE = 1, SWP_NOMOVE = 2, SWP_NOZORDER = 4, SWP_FRAMECHANGED = 0x20;
		public const uint WS_DISABLED = 0x08000000, WS_SYSMENU = 0x00080000;

		/// <summary>
		/// Mirrors the commctrl macro: no start item plus TVGN_CARET asks for the caret item, which
		/// is the tree's current selection.
		/// </summary>
		public static void* TreeView_GetSelection(void* hwnd) => TreeView_GetNextItem(hwnd, null, TVGN_CARET);

		/// <summary>
		/// Only one window can be locked at a time, and passing null unlocks it.
		/// </summary>
		[DllImport("user32.dll")] public static extern bool LockWindowUpdate(void* hwnd);
		[DllImport("user32.dll")] public static extern bool InvalidateRect(void* hwnd, _winRECT* lpRect, bool bErase);
		[DllImport("user32.dll")] public static extern bool RedrawWindow(void* hwnd, _winRECT* lprcUpdate, void* hrgnUpdate, uint flags);
		[DllImport("user32.dll")] public static extern int GetSystemMetrics(int nIndex);
		[DllImport("user32.dll")] public static extern uint GetSysColor(int nIndex);
		/// <summary>
		/// Used with GetWindowLong and GWL_STYLE to read and write the style bits as 32-bit ints.
		/// For example, a caller can clear WS_SYSMENU and then call SetWindowPos with
		/// SWP_FRAMECHANGED so the caption is redrawn without it.
		/// </summary>
		[DllImport("user32.dll")] public static extern int SetWindowLong(void* hwnd, int nIndex, int dwNewLong);
		[DllImport("user32.dll")] public static extern void* GetParent(void* hwnd);
		/// <summary>
		/// The result is negative when its high bit is set, meaning the key is down at the moment
		/// of the call. GetKeyState gives the state as of the current message instead, so a
		/// negative GetKeyState(VK_CONTROL) means Ctrl was held for that message.
		/// </summary>
		[DllImport("user32.dll")] public static extern short GetAsyncKeyState(int vKey);
		[DllImport("gdi32.dll")] public static extern bool DeleteObject(void* hObject);
		[DllImport("kernel32.dll")] public static extern bool SetFileAttributes(__Psz lpFileName, uint dwFileAttributes);
		[DllImport("user32.dll")] public static extern short GetKeyState(int nVirtKey);
		[DllImport("user32.dll")] public static extern void* SetCursor(void* hCursor);
		[DllImport("user32.dll")] public static extern void* LoadCursor(void* hInstance, void* lpCursorName);
		[DllImport("user32.dll")] public static extern int ShowCursor(bool bShow);
		[DllImport("user32.dll")] public static extern bool ScrollWindow(void* hwnd, int dx, int dy, _winRECT* lpRect, _winRECT* lpClipRect);
		/// <summary>
		/// PostMessage queues the message and returns at once, while SendMessage below waits for
		/// the handler and returns its result. Both declare wParam and lParam as 32-bit values.
		/// </summary>
		[DllImport("user32.dll")] public static extern bool PostMessage(void* hwnd, uint msg, uint wParam, int lParam);
		[DllImport("user32.dll")] public static extern void* SetParent(void* hwndChild, void* hwndNewParent);
		[DllImport("user32.dll")] public static extern void* SetCapture(void* hwnd);
		[DllImport("user32.dll")] public static extern bool ReleaseCapture();
		[DllImport("user32.dll")] public static extern bool SetWindowPos(void* hwnd, void* hwndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
		[DllImport("user32.dll")] public static extern int GetWindowLong(void* hwnd, int nIndex);
		[DllImport("user32.dll")] public static extern int GetScrollPos(void* hwnd, int nBar);
		[DllImport("user32.dll")] public static extern int GetMenuItemCount(void* hMenu);
		[DllImport("user32.dll")] public static extern int GetMenuString(void* hMenu, uint uIDItem, void* lpString, int nMaxCount, uint uFlag);
		[DllImport("user32.dll")] public static extern int EnableMenuItem(void* hMenu, uint uIDEnableItem, uint uEnable);
		[DllImport("user32.dll")] public static extern bool DeleteMenu(void* hMenu, uint uPosition, uint uFlags);
		[DllImport("user32.dll")] public static extern bool InsertMenu(void* hMenu, uint uPosition, uint uFlags, uint uIDNewItem, __Psz lpNewItem);
		[DllImport("user32.dll")] public static extern bool SetMenuDefaultItem(void* hMenu, uint uItem, uint fByPos);
		[DllImport("user32.dll")] public static extern bool GetMenuItemInfo(void* hMenu, uint uItem, bool fByPosition, _winMENUITEMINFO* lpmii);
		[DllImport("user32.dll")] public static extern bool SetMenuItemInfo(void* hMenu, uint uItem, bool fByPosition, _winMENUITEMINFO* lpmii);

		[DllImport("user32.dll")] public static extern int SendMessage(void* hwnd, uint msg, uint wParam, int lParam);
		[DllImport("user32.dll")] public static extern int CallNextHookEx(void* hhk, int nCode, uint wParam, int lParam);
		/// <summary>
		/// The modal form returns only when the dialog ends, with the value passed to EndDialog.
		/// The CreateDialog forms return the new window handle at once. In both cases lParam
		/// reaches the dialog procedure in WM_INITDIALOG.
		/// </summary>
		[DllImport("user32.dll")] public static extern int DialogBoxIndirectParam(void* hInstance, _winDLGTEMPLATE* lpTemplate, void* hwndParent, void* lpDialogFunc, int lParam);
		[DllImport("user32.dll")] public static extern void* CreateDialogIndirectParam(void* hInstance, _winDLGTEMPLATE* lpTemplate, void* hwndParent, void* lpDialogFunc, int lParam);
		[DllImport("user32.dll", CharSet = CharSet.Ansi)] public static extern void* CreateDialogParam(void* hInstance, __Psz lpName, void* hwndParent, void* lpDialogFunc, int lParam);
		[DllImport("user32.dll", CharSet = CharSet.Ansi)] public static extern int DialogBoxParam(void* hInstance, __Psz lpTemplate, void* hwndParent, void* lpDialogFunc, int lParam);
		[DllImport("user32.dll", CharSet = CharSet.Ansi)] public static extern void* CreateWindowEx(uint dwExStyle, __Psz lpClassName, __Psz lpWindowName, uint dwStyle, int x, int y, int nWidth, int nHeight, void* hwndParent, void* hMenu, void* hInstance, void* lpParam);
		[DllImport("user32.dll")] public static extern bool EnumThreadWindows(uint dwThreadId, void* lpfn, int lParam);
		[DllImport("user32.dll")] public static extern bool ExitWindowsEx(uint uFlags, uint dwReason);
		[DllImport("user32.dll")] public static extern void* GetWindow(void* hwnd, uint uCmd);
		[DllImport("user32.dll")] public static extern uint GetWindowThreadProcessId(void* hwnd, uint* lpdwProcessId);
		[DllImport("user32.dll")] public static extern void* CopyIcon(void* hIcon);
		[DllImport("user32.dll")] public static extern bool PostThreadMessage(uint idThread, uint msg, uint wParam, int lParam);
		[DllImport("kernel32.dll")] public static extern bool FreeLibrary(void* hModule);
		[DllImport("kernel32.dll")] public static extern void* GlobalReAlloc(void* h, uint dwBytes, uint uFlags);
		[DllImport("kernel32.dll")] public static extern void* LocalReAlloc(void* h, uint uBytes, uint uFlags);
		[DllImport("kernel32.dll")] public static extern void Sleep(uint dwMilliseconds);
		/// <summary>
		/// Returns milliseconds since system start as an unsigned 32-bit count, so it wraps to zero
		/// after 2^32 ms, about 49.7 days. Compare differences between readings, not absolute
		/// values.
		/// </summary>
		[DllImport("kernel32.dll")] public static extern uint GetTickCount();
		[DllImport("comctl32.dll")] public static extern bool ImageList_Remove(void* himl, int i);
		[DllImport("comctl32.dll")] public static extern int ImageList_ReplaceIcon(void* himl, int i, void* hicon);
		[DllImport("comctl32.dll")] public static extern void* ImageList_GetIcon(void* himl, int i, uint flags);
		[DllImport("comctl32.dll", CharSet = CharSet.Ansi)] public static extern void* ImageList_LoadImage(void* hi, __Psz lpbmp, int cx, int cGrow, uint crMask, uint uType, uint uFlags);
		[DllImport("oleaut32.dll")] public static extern int LHashValOfNameSys(uint syskind, uint lcid, void* szName);
		/// <summary>
		/// With SQL_DELETE as fOption, this deletes row irow of the current rowset.
		/// </summary>
		[DllImport("odbc32.dll")] public static extern short SQLSetPos(void* hstmt, ushort irow, ushort fOption, ushort fLock);
		// window procedures, properties and classes (064's GUI function library)
		[DllImport("user32.dll")] public static extern int CallWindowProc(void* lpPrevWndFunc, void* hwnd, uint msg, uint wParam, int lParam);
		/// <summary>
		/// A subclassing window procedure forwards the messages it does not handle to the previous
		/// procedure through CallWindowProc. DefWindowProc gives the default handling instead.
		/// </summary>
		[DllImport("user32.dll")] public static extern int DefWindowProc(void* hwnd, uint msg, uint wParam, int lParam);
		[DllImport("user32.dll")] public static extern uint GetClassLong(void* hwnd, int nIndex);
		[DllImport("user32.dll")] public static extern uint SetClassLong(void* hwnd, int nIndex, int dwNewLong);
		/// <summary>
		/// Window properties attach a pointer to a window under a string key. Entries added with
		/// SetProp have to be removed with RemoveProp before the window is destroyed.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Ansi)] public static extern void* GetProp(void* hwnd, __Psz lpString);
		[DllImport("user32.dll", CharSet = CharSet.Ansi)] public static extern bool SetProp(void* hwnd, __Psz lpString, void* hData);
		[DllImport("user32.dll", CharSet = CharSet.Ansi)] public static extern void* RemoveProp(void* hwnd, __Psz lpString);
		[DllImport("user32.dll")] public static extern void* GetFocus();
		[DllImport("user32.dll")] public static extern void* GetCapture();
		[DllImport("user32.dll")] public static extern bool IsWindow(void* hwnd);
		[DllImport("user32.dll")] public static extern bool ShowWindow(void* hwnd, int nCmdShow);
		[DllImport("user32.dll")] public static extern bool GetWindowRect(void* hwnd, _winRECT* lpRect);
		[DllImport("user32.dll")] public static extern bool OffsetRect(_winRECT* lprc, int dx, int dy);
		[DllImport("user32.dll")] public static extern int SetScrollPos(void* hwnd, int nBar, int nPos, bool bRedraw);
		[DllImport("user32.dll")] public static extern bool SetScrollRange(void* hwnd, int nBar, int nMinPos, int nMaxPos, bool bRedraw);
		[DllImport("user32.dll")] public static extern bool ShowScrollBar(void* hwnd, int wBar, bool bShow);
		// device contexts and drawing (064, 001)
		[DllImport("user32.dll")] public static extern void* GetDC(void* hwnd);
		/// <summary>
		/// A DC fetched with GetDC is given back with ReleaseDC on the same window. DeleteDC is for
		/// DCs that were created, not fetched.
		/// </summary>
		[DllImport("user32.dll")] public static extern int ReleaseDC(void* hwnd, void* hdc);
		[DllImport("gdi32.dll")] public static extern bool DeleteDC(void* hdc);
		[DllImport("gdi32.dll")] public static extern int GetDeviceCaps(void* hdc, int nIndex);
		[DllImport("gdi32.dll")] public static extern int GetObject(void* h, int c, void* pv);
		[DllImport("gdi32.dll")] public static extern void* GetROP2(void* hdc);
		[DllImport("gdi32.dll")] public static extern int SetROP2(void* hdc, int rop2);
		[DllImport("gdi32.dll")] public static extern bool PatBlt(void* hdc, int x, int y, int w, int h, uint rop);
		[DllImport("gdi32.dll")] public static extern bool MoveToEx(void* hdc, int x, int y, _winPOINT* lppt);
		[DllImport("gdi32.dll")] public static extern bool LineTo(void* hdc, int x, int y);
		/// <summary>
		/// Computes nNumber * nNumerator / nDenominator with a 64-bit intermediate, rounds to the
		/// nearest integer, and returns -1 on a zero divisor or on overflow. For example,
		/// MulDiv(10, 96, 72) is 960 / 72 = 13.33, which gives 13.
		/// </summary>
		[DllImport("kernel32.dll")] public static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);
		/// <summary>
		/// Called with cchWideChar set to 0, it returns the number of wide characters needed, so
		/// the buffer can be sized before a second call.
		/// </summary>
		[DllImport("kernel32.dll")] public static extern int MultiByteToWideChar(uint codePage, uint dwFlags, __Psz lpMultiByteStr, int cbMultiByte, __Psz lpWideCharStr, int cchWideChar);
	}
}

namespace VulcanVOWin32APILibrary
{
	public static class Constants
	{
		public const int VK_CONTROL = 17;
		public const uint TVS_CHECKBOXES = 0x100;
		public const uint WS_TABSTOP = 0x10000, WS_BORDER = 0x800000, ES_AUTOHSCROLL = 0x80, ES_RIGHT = 0x2;
		public const uint WS_CLIPSIBLINGS = 0x04000000, WS_EX_TRANSPARENT = 0x20;
		/// <summary>
		/// A WM_MOUSEWHEEL wParam carries key flags such as MK_SHIFT in its low word and the signed
		/// wheel delta, in multiples of 120, in its high word.
		/// </summary>
		public const uint WM_VSCROLL = 0x115, WM_MOUSEWHEEL = 0x20A, MK_SHIFT = 0x4;
		/// <summary>
		/// These are scroll request codes for the low word of a WM_VSCROLL wParam. For example,
		/// SendMessage(hwnd, WM_VSCROLL, SB_LINEDOWN, 0) scrolls one line down.
		/// </summary>
		public const uint SB_LINEUP = 0, SB_LINEDOWN = 1, SB_PAGEUP = 2, SB_PAGEDOWN = 3;
		// The project window's: the app's activation and its maximize/restore, the centred
		// caption, the multi-select open dialog.
		public const uint WM_ACTIVATEAPP = 0x1C, WM_SYSCOMMAND = 0x112, SC_MAXIMIZE = 0xF030, SC_RESTORE = 0xF120;
		/// <summary>
		/// With OFN_ALLOWMULTISELECT the chosen file names come back in one buffer, after the
		/// directory.
		/// </summary>
		public const uint SS_CENTER = 0x1, OFN_ALLOWMULTISELECT = 0x200, OFN_HIDEREADONLY = 0x4;
	}
}

namespace Vulcan.VO
{
	/// <summary>The version of a DLL, read from its version resource.</summary>
	public class WinDLLVersion
	{
		/// <summary>
		/// A name that is not an existing file as given, whether absolute or relative to the
		/// current directory, is looked for in the system directory, so "comctl32.dll" finds the
		/// copy there. If neither path exists, MajorVersion and MinorVersion keep their default of
		/// 0.
		/// </summary>
		public WinDLLVersion(__Usual cDLL)
		{
			string path = (string)cDLL;
			if (!System.IO.File.Exists(path)) path = System.IO.Path.Combine(Environment.SystemDirectory, path);
			if (System.IO.File.Exists(path))
			{
				FileVersionInfo v = FileVersionInfo.GetVersionInfo(path);
				// Only the file version's major and minor parts are kept; the build and private
				// parts are dropped.
				MajorVersion = (uint)v.FileMajorPart;
				MinorVersion = (uint)v.FileMinorPart;
			}
		}
		public uint MajorVersion { get; }
		public uint MinorVersion { get; }
	}
}
