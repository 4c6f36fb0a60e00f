// Stand-in for the VO GUI classes' internals that their function library (064's
// VulcanVOGUIClasses.Functions) names: the self pointer, the container record/field structs, the
// Win32 structures it takes by pointer, the window procedure delegates, the App, Printer and DDE
// server objects. There is no Win32 here: the structs only give pointers a type.
using System.Runtime.InteropServices;
using Vulcan;

namespace Vulcan.VO
{
	[StructLayout(LayoutKind.Sequential)] public unsafe struct SelfPtr { public void* ptrSelf; }
	[StructLayout(LayoutKind.Sequential)] public unsafe struct _winRECORDCORE { public void* lpUserData; }
	[StructLayout(LayoutKind.Sequential)] public unsafe struct _winFIELDINFO { public void* lpUserData; }
	[StructLayout(LayoutKind.Sequential)] public struct _winNM_LISTVIEW { public System.IntPtr hwndFrom; public System.UIntPtr idFrom; public uint code; public int iItem, iSubItem; public uint uNewState, uOldState, uChanged; public int ptActionX, ptActionY; public System.IntPtr lParam; }
	[StructLayout(LayoutKind.Sequential)] public struct _winSIZE { public int cx, cy; }
	[StructLayout(LayoutKind.Sequential)] public struct _WINOPENFILENAME { public uint lStructSize; }
	[StructLayout(LayoutKind.Sequential)] public struct _WINDEVMODE { public short dmSize; }
	[StructLayout(LayoutKind.Sequential)] public struct _winPRINTER_DEFAULTS { public System.IntPtr pDatatype; }
	[StructLayout(LayoutKind.Sequential)] public struct _winNOTIFYICONDATA { public uint cbSize; }
	[StructLayout(LayoutKind.Sequential)] public struct _winLOGPEN { public uint lopnStyle; public _winPENWIDTH lopnWidth; public uint lopnColor; }
	[StructLayout(LayoutKind.Sequential)] public struct _winPENWIDTH { public int x, y; }
	[StructLayout(LayoutKind.Sequential)] public struct _winLOGBRUSH { public uint lbStyle, lbColor; public int lbHatch; }
	[StructLayout(LayoutKind.Sequential)] public struct _winCHOOSECOLOR { public uint lStructSize; }
	[StructLayout(LayoutKind.Sequential)] public struct _winCHOOSEFONT { public uint lStructSize; }

	public unsafe delegate int __WCControlProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);
	public unsafe delegate int __WCDocAppWndProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);
	public unsafe delegate int __WCWndAppWndProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);
	public unsafe delegate int __WCTopAppWndProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);
	public unsafe delegate int __WCShellWndProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);
	public unsafe delegate int __WCGBNotifyProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);
	public delegate int ListView_CompareDelegate(int lParam1, int lParam2, int lHandle);
	public delegate int TreeView_CompareDelegate(int lParam1, int lParam2, int lHandle);

	public class App : VObject
	{
		public App(params __Usual[] args) { }
		/// <summary>
		/// Exec returns NIL at once and Quit ends nothing, where App:Exec in the VO GUI classes
		/// runs the window message loop until the application quits.
		/// </summary>
		public virtual __Usual Exec(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Quit(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SetAccel(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SetAccelWindow(params __Usual[] args) => __Usual._NIL;
		__Usual _dialog;
		public virtual __Usual SetDialogWindow(params __Usual[] args) { _dialog = Arg(args, 0); return __Usual._NIL; }
		public virtual __Usual GetDialogWindow(params __Usual[] args) => _dialog.ToObject() == null ? (__Usual)System.IntPtr.Zero : _dialog;
	}

	public class Printer : VObject
	{
		public bool lprAbort;
		public Printer(params __Usual[] args) { }
		public virtual __Usual Idle(params __Usual[] args) => __Usual._NIL;
	}

	public class IpcServer : VObject
	{
		public IpcServer(params __Usual[] args) { }
	}

	public class ResourceString : VObject
	{
		public __Usual Value { get; }
		/// <summary>
		/// Value is always an empty string, whatever arguments are given, where the VO
		/// ResourceString loads the text of a string resource.
		/// </summary>
		public ResourceString(params __Usual[] args) { Value = ""; }
	}

	public class IpcEvent : Event
	{
		public IpcEvent(params __Usual[] args) : base(args) { }
		/// <summary>The DDE object that owns the transaction; no DDE runs here, so none.</summary>
		public object oIPCObject;
	}

	public class DataColumn : VObject
	{
		public DataColumn(params __Usual[] args) { }
		public unsafe virtual void __DrawCellData(void* hDC, int iX, int iY, uint dwOptions, void* ptrRect, __Psz pszData, uint dwLength) { }
	}
}
