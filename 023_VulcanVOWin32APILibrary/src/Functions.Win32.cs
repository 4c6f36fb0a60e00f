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
		public const uint TVGN_NEXT = 1, TVGN_PREVIOUS = 2, TVGN_FIRSTVISIBLE = 5, TVGN_PREVIOUSVISIBLE = 7, TVGN_CARET = 9;
		public const ushort SQL_DELETE = 3;

		[DllImport("user32.dll")] public static extern int SendMessage(void* hwnd, uint msg, uint wParam, int lParam);
		[DllImport("user32.dll")] public static extern int CallNextHookEx(void* hhk, int nCode, uint wParam, int lParam);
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
		[DllImport("kernel32.dll")] public static extern uint GetTickCount();
		[DllImport("comctl32.dll")] public static extern bool ImageList_Remove(void* himl, int i);
		[DllImport("comctl32.dll")] public static extern int ImageList_ReplaceIcon(void* himl, int i, void* hicon);
		[DllImport("comctl32.dll")] public static extern void* ImageList_GetIcon(void* himl, int i, uint flags);
		[DllImport("comctl32.dll", CharSet = CharSet.Ansi)] public static extern void* ImageList_LoadImage(void* hi, __Psz lpbmp, int cx, int cGrow, uint crMask, uint uType, uint uFlags);
		[DllImport("oleaut32.dll")] public static extern int LHashValOfNameSys(uint syskind, uint lcid, void* szName);
		[DllImport("odbc32.dll")] public static extern short SQLSetPos(void* hstmt, ushort irow, ushort fOption, ushort fLock);
	}
}

namespace Vulcan.VO
{
	/// <summary>The version of a DLL, read from its version resource.</summary>
	public class WinDLLVersion
	{
		public WinDLLVersion(__Usual cDLL)
		{
			string path = (string)cDLL;
			if (!System.IO.File.Exists(path)) path = System.IO.Path.Combine(Environment.SystemDirectory, path);
			if (System.IO.File.Exists(path))
			{
				FileVersionInfo v = FileVersionInfo.GetVersionInfo(path);
				MajorVersion = (uint)v.FileMajorPart;
				MinorVersion = (uint)v.FileMinorPart;
			}
		}
		public uint MajorVersion { get; }
		public uint MinorVersion { get; }
	}
}
