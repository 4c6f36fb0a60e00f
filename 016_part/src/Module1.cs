/*
 * Connects native add-on callbacks to a managed handler, and keeps the startup and shutdown state
 * of the C++ module. nj must run before the managed dependencies are needed: it preloads them from
 * an install folder read from the registry, then hooks AssemblyResolve for any later lookups.
 * Native entry points pass UniString pointers, native lists and window handles. The forwarding
 * methods hand these to ux or pm, call a handler taken from ManagedGlobals, write any returned
 * message back through vj, and return the handler's bool. The lower half does the load and unload
 * bookkeeping: a GCHandle slot holds the message for the current load phase, the counter mp
 * decides which unload path runs final cleanup, and exit lists live in unmanaged memory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using b;
using GS;
using Interoperability;
using Microsoft.VisualC;
using Microsoft.Win32;
using Torvoza.Galtenix.ArchiCAD.Configuration;
using SpecialKey = Interoperability.SpecialKey;

internal partial class Module1
{
	/// <summary>
	/// lw, mb, me and mm are returned to their default value by wf, wi, wg and wh.
	/// FixedAddressValueType keeps each of these statics at one address that the garbage collector
	/// does not move.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State lw;

	/// <summary>
	/// we clears this flag back to false.
	/// </summary>
	[FixedAddressValueType]
	internal static bool ly;

	[FixedAddressValueType]
	internal static Progress.State mb;

	[FixedAddressValueType]
	internal static Progress.State me;

	/// <summary>
	/// wt sets this to 1 with Interlocked.Exchange, so only the first unload event that sees 0 runs
	/// the cleanup; wd resets it to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int mh;

	/// <summary>
	/// wt does nothing while this is 0; wc clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int mj;

	[FixedAddressValueType]
	internal static Progress.State mm;

	/// <summary>
	/// Capacity of the app-domain exit list in entries; _initatexit_app_domain sets it to 32,
	/// matching a 256-byte block of 8-byte function pointers.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Holds the EncodePointer form of the list start, not the raw address; the end pointer starts
	/// equal to it, which marks the list as empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Use count maintained by xj and xk: xj resets it to 0 before counting when xi reports nothing
	/// set up, and xk calls xh once it drops back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int nc;

	/// <summary>
	/// Raw GCHandle value that xd turns back into a boxed GCHandle; xe sets it to null before
	/// calling xf.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* nd;

	/// <summary>
	/// EncodePointer and DecodePointer are a pair, and a value kept in encoded form has to be
	/// decoded before it can be used as an address.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public static extern unsafe void* DecodePointer(void* Ptr);

	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encoded_null();

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public static extern unsafe void* EncodePointer(void* Ptr);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void xp(UniString* bufferPtr);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void delete(void* p);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void xq(void* bufferPtr);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SetWindowPos(HWND__* hWnd, HWND__* hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe UniString* xr(UniString* p0, UniString* p1, uint p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* xs(ulong p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe UniString* xr(UniString* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe UniString* xr(UniString* p0, UniString* p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe ushort* xt(UniString.UStr* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool xu(UniString* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe UniString* xr(UniString* p0, ushort* p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe UniString* xv(UniString* p0, UniString* p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe UniString* aan(UniString* p0, UniString* p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe UniString.UStr* xw(UniString* p0, UniString.UStr* p1, uint p2, uint p3);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void xx(UniString.UStr* bufferPtr);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* _getFiberPtrId();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void _amsg_exit(int value);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void Sleep(uint arg);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _cexit();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	internal static unsafe void delete(void* value, void* value2)
	{
	}

	internal static Assembly nh(string name)
	{
		// The install folder comes from this per-user registry value. If the key or value is
		// missing, GetValue returns the default given here, and the `??` falls back to "galteNix"
		// under Program Files (x86).
		var combine = "archicad-addon-galtenix-folder-path";
		var value = "HKEY_CURRENT_USER\\Software\\galteNix";
		var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
		var text = folderPath + "\\galteNix";
		// Example: for name "Ninject" with the registry value unset, the result is the x86 Program
		// Files folder, the fallback folder, then "\Ninject.dll". If the registry value exists but
		// is not a string, the (string) cast throws InvalidCastException.
		var assemblyPath = (string) (Registry.GetValue(value, combine, text) ?? text) + "\\" + name + ".dll";
		
		
		// A missing file gives null instead of an exception, so a resolve request for an assembly
		// that is not in the folder simply fails in the usual way.
		if (File.Exists(assemblyPath))
		{
			// LoadFrom uses the load-from context, which also looks in the DLL's own folder when
			// its dependencies are resolved.
			return Assembly.LoadFrom(assemblyPath);
		}

		return null;
	}

	/// <summary>
	/// Handles AppDomain.AssemblyResolve. It is attached by nj and stays attached, so it runs for
	/// every assembly lookup the runtime cannot satisfy by itself.
	/// </summary>
	internal static Assembly ni(object sender, ResolveEventArgs args)
	{
		// Only the simple name is used, so version, culture and public key token are dropped:
		// "Ninject, Culture=neutral" becomes a lookup for "Ninject.dll" in the install folder.
		return Module1.nh(new AssemblyName(args.Name).Name);
	}

	internal static void nj()
	{
		// Libraries that are loaded ahead of time, in this order, before the resolver is hooked.
		string[] array = new string[]
		{
			"Ninject",
			"Ninject.Extensions.Conventions",
			"Ninject.Extensions.Factory",
			"Castle.Core"
		};
		
		int num = 0;
		if (0 < array.Length)
		{
			do
			{
				// The returned Assembly is discarded; a name with no DLL in the folder is skipped
				// without error.
				Module1.nh(array[num]);
				num++;
			}
			while (num < array.Length);
		}

		// Subscribing comes after the preload loop. Calling nj a second time adds the handler
		// again, so it would then run twice for each failed lookup.
		AppDomain.CurrentDomain.AssemblyResolve += Module1.ni;
	}

	/// <summary>
	/// Copies host-supplied values into the static configuration classes and then forces the
	/// managed handler into existence. The order matters: configuration is set before
	/// GetGalteNixHandler is first reached from here.
	/// </summary>
	internal static unsafe void nk(UniString* acVersionStr, UniString* addonVersionStr, HWND__* acWindow)
	{
		string text = null;
		Module1.ux(acVersionStr, ref text);
		ArchicadConfiguration.CurrentAcVersion = text;
		IntPtr currentAcWindowHandle = new IntPtr((void*) acWindow);
		ArchicadConfiguration.CurrentAcWindowHandle = currentAcWindowHandle;
		// text is reused for the add-on version, after the host version string has already been
		// stored.
		Module1.ux(addonVersionStr, ref text);
		AddOnConfiguration.CurrentAddOnVersion = text;
		// The returned handler is discarded; the call is made only for its side effects.
		ManagedGlobals.GetGalteNixHandler();
	}

	/// <summary>
	/// Has the shape of a WPF HwndSource hook: window handle, message, two message parameters and a
	/// handled flag.
	/// </summary>
	internal static IntPtr nl(IntPtr __unnamed000, int msg, IntPtr __unnamed002, IntPtr __unnamed003, ref bool handled)
	{
		// Message 135 is marked handled and answered with 4, so the default window procedure does
		// not see it.
		if (msg == 135)
		{
			handled = true;
			IntPtr result = new IntPtr(4);
			return result;
		}
		// Message 132 is marked handled and answered with 1.
		if (msg == 132)
		{
			handled = true;
			IntPtr result2 = new IntPtr(1);
			return result2;
		}
		// For every other message handled keeps the value it came in with, normally false, so the
		// window processes the message as usual and the 0 returned here is ignored.
		IntPtr result3 = new IntPtr(0);
		return result3;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool nn(HWND__* parent, short width, short height)
	{
		// The new view is stored globally before nm gets it, so ny and nz can reach the same
		// instance afterwards.
		ManagedGlobals.propertyPanelView = ManagedGlobals.GetGalteNixHandler().CreatePropertyPanel();
		return Module1.nm(ManagedGlobals.propertyPanelView, parent, width, height);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool no(HWND__* parent, short width, short height)
	{
		ManagedGlobals.equipmentPanelView = ManagedGlobals.GetGalteNixHandler().CreateEquipmentPanel();
		return Module1.nm(ManagedGlobals.equipmentPanelView, parent, width, height);
	}

	/// <summary>
	/// The four-method groups repeated below share one layout per native element type: a method
	/// that reports 0 whatever the handler, one that returns xs's result for a byte count, one that
	/// passes the buffer to xq, and one that returns true.
	/// </summary>
	internal static unsafe uint nq(e* handler)
	{
		return 0U;
	}

	internal static unsafe ACClassification* nr(e* handler, uint bufferCapacity, ACClassification* oldBuffer)
	{
		// bufferCapacity is multiplied as a ulong at 40 bytes per element, so even the largest
		// uint times 40 cannot overflow; a capacity of 3 passes 120. oldBuffer is not read.
		return (ACClassification*) Module1.xs(bufferCapacity * 40UL);
	}

	internal static unsafe void ns(e* handler, ACClassification* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool nt(e* handler, ACClassification* buffer)
	{
		return true;
	}

	/// <summary>
	/// Adds the deltas to the current WPF size: a 300-wide panel with dx = -20 becomes 280 wide. It
	/// does nothing until nn has created the view.
	/// </summary>
	internal static void ny(int dx, int dy)
	{
		if (!(ManagedGlobals.propertyPanelView == null))
		{
			ManagedGlobals.propertyPanelView.Width = ManagedGlobals.propertyPanelView.Width + (double)dx;
			ManagedGlobals.propertyPanelView.Height = ManagedGlobals.propertyPanelView.Height + (double)dy;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool nz()
	{
		// The null check short-circuits, so this returns false before the view exists instead of
		// throwing.
		return !(ManagedGlobals.propertyPanelView == null) && ManagedGlobals.propertyPanelView.IsKeyboardFocusWithin;
	}

	internal static void oa()
	{
		ManagedGlobals.GetGalteNixHandler().SetPropertyPanelVisibility(true);
	}

	internal static void ob()
	{
		ManagedGlobals.GetGalteNixHandler().SetPropertyPanelVisibility(false);
	}

	internal static void oc(int dx, int dy)
	{
		if (!(ManagedGlobals.equipmentPanelView == null))
		{
			ManagedGlobals.equipmentPanelView.Width = ManagedGlobals.equipmentPanelView.Width + (double)dx;
			ManagedGlobals.equipmentPanelView.Height = ManagedGlobals.equipmentPanelView.Height + (double)dy;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool od()
	{
		return !(ManagedGlobals.equipmentPanelView == null) && ManagedGlobals.equipmentPanelView.IsKeyboardFocusWithin;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool oe(short key, [MarshalAs(UnmanagedType.U1)] bool isSpecial, SpecialKey specialKey)
	{
		// Both casts work on the raw numeric value: key becomes a UTF-16 char, and SpecialKey is
		// read as the WPF Key with the same underlying number, so the two enums must keep matching
		// values.
		return ManagedGlobals.GetGalteNixHandler().PassKeyPressedEventToWPFUserControl((char) key, isSpecial, (Key) specialKey);
	}

	internal static void of()
	{
		ManagedGlobals.GetGalteNixHandler().SetEquipmentPanelVisibility(true);
	}

	internal static void og()
	{
		ManagedGlobals.GetGalteNixHandler().SetEquipmentPanelVisibility(false);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool oh(UniString* errMsg)
	{
		string text = null;
		// The handler fills text through its ref parameter; vj is called even when the call
		// succeeds, possibly with null, so errMsg is always written back.
		bool result = ManagedGlobals.GetGalteNixHandler().OpenAttributeConfiguration(ref text);
		Module1.vj(text, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool oj()
	{
		return ManagedGlobals.GetGalteNixHandler().IsLoggedIn();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ol(UniString* objGuid, UniString* errMsg)
	{
		string text = null;
		string msg = null;
		Module1.ux(objGuid, ref text);
		bool result = ManagedGlobals.GetGalteNixHandler().OpenObjectConfiguration(text, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool om(UniString* objGuid, UniString* errMsg)
	{
		string text = null;
		string msg = null;
		Module1.ux(objGuid, ref text);
		bool result = ManagedGlobals.GetGalteNixHandler().OpenOccurrenceConfiguration(text, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool oo(UniString* guid, [MarshalAs(UnmanagedType.U1)] bool newRoom, UniString* errMsg)
	{
		string text = null;
		string msg = null;
		Module1.ux(guid, ref text);
		bool result = ManagedGlobals.GetGalteNixHandler().OpenLinkRoomDialog(text, newRoom, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool op(UniString* guid, [MarshalAs(UnmanagedType.U1)] bool newObject, UniString* errMsg)
	{
		string text = null;
		string msg = null;
		Module1.ux(guid, ref text);
		bool result = ManagedGlobals.GetGalteNixHandler().OpenLinkObjectsDialog(text, newObject, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool oq(int roomId, UniString* errMsg)
	{
		string msg = null;
		bool result = ManagedGlobals.GetGalteNixHandler().TryOpenRDSForSelectedZone(roomId, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool os(d* zones, UniString* errMsg)
	{
		IList<string> zoneGuids = null;
		string msg = null;
		// The GUID list comes back through pm's ref parameter and is then passed on to the
		// selection handler.
		Module1.pm(zones, ref zoneGuids);
		bool result = ManagedGlobals.GetACSelectionHandler().NotifyZoneSelectionChange(zoneGuids, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ot(d* objects, UniString* errMsg)
	{
		IList<string> objectOccurrenceGuids = null;
		string msg = null;
		Module1.pm(objects, ref objectOccurrenceGuids);
		bool result = ManagedGlobals.GetACSelectionHandler().NotifyObjectSelectionChange(objectOccurrenceGuids, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ou(UniString* errMsg)
	{
		string msg = null;
		bool result = ManagedGlobals.GetGalteNixHandler().OpenItemToFavoriteDialog(ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ov(UniString* errMsg)
	{
		string msg = null;
		bool result = ManagedGlobals.GetGalteNixHandler().OpenImportRoomsDialog(ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ow(UniString* guid, UniString* errMsg)
	{
		string text = null;
		Module1.ux(guid, ref text);
		Module1.vj(null, errMsg);
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ox(UniString* resultStr, UniString* errMsg)
	{
		string msg = null;
		string resultMessage = null;
		bool result = ManagedGlobals.GetGalteNixHandler().OpenSyncZonesDialog(ref msg, ref resultMessage);
		Module1.vj(msg, resultStr);
		Module1.vj(resultMessage, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool oy(UniString* objGuid, UniString* resultStr, UniString* errMsg)
	{
		string text = null;
		string resultMessage = null;
		string msg = null;
		Module1.ux(objGuid, ref text);
		bool result = ManagedGlobals.GetGalteNixHandler().OpenSyncObjectsDialog(text, ref resultMessage, ref msg);
		Module1.vj(resultMessage, resultStr);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool oz(UniString* objGuid, UniString* resultStr, UniString* errMsg)
	{
		string text = null;
		string resultMessage = null;
		string msg = null;
		Module1.ux(objGuid, ref text);
		bool result = ManagedGlobals.GetGalteNixHandler().OpenSyncInstancesDialog(text, ref resultMessage, ref msg);
		Module1.vj(resultMessage, resultStr);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool pa(UniString* errMsg)
	{
		string msg = null;
		bool result = ManagedGlobals.GetGalteNixHandler().ShowLinkedZonesDialog(ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool pb(UniString* objGuid, UniString* errMsg)
	{
		string text = null;
		string msg = null;
		Module1.ux(objGuid, ref text);
		bool result = ManagedGlobals.GetGalteNixHandler().ShowLinkedObjectsDialog(text, ref msg);
		Module1.vj(msg, errMsg);
		return result;
	}

	internal static void pe()
	{
		ManagedGlobals.GetGalteNixHandler().StartWcfService();
	}

	internal static void pf()
	{
		ManagedGlobals.GetGalteNixHandler().StopWcfService();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool pi(UniString* configName)
	{
		string msg = null;
		// On return, msg holds the configuration name, and it is copied into configName whatever
		// the result.
		bool result = ManagedGlobals.GetGalteNixHandler().TryGetObjectConfigName(ref msg);
		Module1.vj(msg, configName);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool pj(UniString* configName)
	{
		string msg = null;
		bool result = ManagedGlobals.GetGalteNixHandler().TryGetRoomConfigName(ref msg);
		Module1.vj(msg, configName);
		return result;
	}

	internal static unsafe void pk()
	{
		ManagedGlobals.GetContextSubscriber().NotifyContextEntry();
	}

	internal static unsafe void pl(UniString* ifcFilePath)
	{
		string ifcPath = null;
		// The native path becomes a .NET string before the handler is told that the export has
		// finished.
		Module1.ux(ifcFilePath, ref ifcPath);
		ManagedGlobals.GetGalteNixHandler().IFCExported(ifcPath);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool qx()
	{
		// Throws NullReferenceException if managedFunction has not been assigned.
		return ManagedGlobals.managedFunction.Invoke();
	}

	internal static unsafe uint rb(d* handler)
	{
		return 0U;
	}

	internal static unsafe UniString* rc(d* handler, uint bufferCapacity, UniString* oldBuffer)
	{
		// UniString buffers are sized at 16 bytes per element, also multiplied as a ulong.
		return (UniString*) Module1.xs(bufferCapacity * 16UL);
	}

	internal static unsafe void rd(d* handler, UniString* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool re(d* handler, UniString* buffer)
	{
		return true;
	}

	internal static unsafe uint rh(y* handler)
	{
		return 0U;
	}

	internal static unsafe ExternalParameter* ri(y* handler, uint bufferCapacity, ExternalParameter* oldBuffer)
	{
		return (ExternalParameter*) Module1.xs(bufferCapacity * 56UL);
	}

	internal static unsafe void rj(y* handler, ExternalParameter* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool rk(y* handler, ExternalParameter* buffer)
	{
		return true;
	}

	internal static unsafe uint ro(z* handler)
	{
		return 0U;
	}

	internal static unsafe ACPropertyValue* rp(z* handler, uint bufferCapacity, ACPropertyValue* oldBuffer)
	{
		return (ACPropertyValue*) Module1.xs(bufferCapacity * 56UL);
	}

	internal static unsafe void rq(z* handler, ACPropertyValue* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool rr(z* handler, ACPropertyValue* buffer)
	{
		return true;
	}

	internal static unsafe uint rw(aa* handler)
	{
		return 0U;
	}

	internal static unsafe ACElementInfo* rx(aa* handler, uint bufferCapacity, ACElementInfo* oldBuffer)
	{
		// 72 bytes per element here; the other groups use 40, 48, 56 or 88 bytes, depending on the
		// element type.
		return (ACElementInfo*) Module1.xs(bufferCapacity * 72UL);
	}

	internal static unsafe void ry(aa* handler, ACElementInfo* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool rz(aa* handler, ACElementInfo* buffer)
	{
		return true;
	}

	internal static unsafe uint sd(ab* handler)
	{
		return 0U;
	}

	internal static unsafe ZoneHeader* se(ab* handler, uint bufferCapacity, ZoneHeader* oldBuffer)
	{
		return (ZoneHeader*) Module1.xs(bufferCapacity * 48UL);
	}

	internal static unsafe void sf(ab* handler, ZoneHeader* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool sg(ab* handler, ZoneHeader* buffer)
	{
		return true;
	}

	internal static unsafe uint sk(ac* handler)
	{
		return 0U;
	}

	internal static unsafe IFCAttributeHeader* sl(ac* handler, uint bufferCapacity, IFCAttributeHeader* oldBuffer)
	{
		return (IFCAttributeHeader*) Module1.xs(bufferCapacity * 56UL);
	}

	internal static unsafe void sm(ac* handler, IFCAttributeHeader* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool sn(ac* handler, IFCAttributeHeader* buffer)
	{
		return true;
	}

	internal static unsafe uint sr(ad* handler)
	{
		return 0U;
	}

	internal static unsafe IFCPropertyHeader* ss(ad* handler, uint bufferCapacity, IFCPropertyHeader* oldBuffer)
	{
		return (IFCPropertyHeader*) Module1.xs(bufferCapacity * 88UL);
	}

	internal static unsafe void st(ad* handler, IFCPropertyHeader* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool su(ad* handler, IFCPropertyHeader* buffer)
	{
		return true;
	}

	internal static unsafe uint sy(ae* handler)
	{
		return 0U;
	}

	internal static unsafe ParameterValue* sz(ae* handler, uint bufferCapacity, ParameterValue* oldBuffer)
	{
		return (ParameterValue*) Module1.xs(bufferCapacity * 40UL);
	}

	internal static unsafe void ta(ae* handler, ParameterValue* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool tb(ae* handler, ParameterValue* buffer)
	{
		return true;
	}

	internal static unsafe uint th(af* handler)
	{
		return 0U;
	}

	internal static unsafe ACFavorite* ti(af* handler, uint bufferCapacity, ACFavorite* oldBuffer)
	{
		return (ACFavorite*) Module1.xs(bufferCapacity * 88UL);
	}

	internal static unsafe void tj(af* handler, ACFavorite* buffer)
	{
		Module1.xq(buffer);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool tk(af* handler, ACFavorite* buffer)
	{
		return true;
	}

	/// <summary>
	/// Returns true whenever __native_dllmain_reason is uint.MaxValue or __native_vcclrit_reason is
	/// not. Otherwise it returns false only for a dllmain reason of 0 or 1; for example, a reason
	/// of 2 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool vp()
	{
		if (Module1.__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}

		if (Module1.__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}

		return Module1.__native_dllmain_reason != 1U && Module1.__native_dllmain_reason != 0U;
	}

	internal static void vq(Exception innerException, Exception nestedException)
	{
		// Always throws, keeping both the exception that broke loading and the one raised while
		// cleaning up after it.
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void vr(string errorMessage)
	{
		// Both vr overloads always throw, so code after a vr call is never reached.
		throw new ModuleLoadException(errorMessage);
	}

	internal static void vr(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void vs(EventHandler handler)
	{
		// Registers handler with the module uninitializer; wo uses this to have wt run on unload.
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[SecuritySafeCritical]
	internal static unsafe int vw(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool vz()
	{
		// True when vx holds and ml is clear, or when vy holds, mo is clear and native startup is
		// still uninitialized; wr clears ml and mo and can reset the state, so this can become
		// true again.
		return (Module1.vx() && !Module1.ml) || (Module1.vy() && !Module1.mo && Module1.__native_startup_state == __enative_startup_state.__uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool wa()
	{
		return Module1.mn;
	}

	internal static void wc()
	{
		Module1.mj = 0;
	}

	internal static void wd()
	{
		Module1.mh = 0;
	}

	internal static void we()
	{
		Module1.ly = false;
	}

	internal static void wf()
	{
		Module1.lw = default(Progress.State);
	}

	internal static void wg()
	{
		Module1.me = default(Progress.State);
	}

	internal static void wh()
	{	
		Module1.mm = default(Progress.State);
	}

	internal static void wi()
	{	
		Module1.mb = default(Progress.State);
	}

	[SecurityCritical]
	internal static unsafe void wk(LanguageSupport* languageSupport)
	{
		// The message is stored before wb runs, so a failure in wb is reported with this text by
		// wx's catch.
		Module1.xa((ar*) languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		Module1.wb();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void wo(LanguageSupport* languageSupport)
	{
		Module1.xa((ar*) languageSupport, "The C++ module failed to load during registration for the unload events.\n");
		// Same message-before-work order as wk; the handler added here is wt.
		Module1.vs(new EventHandler(Module1.wt));
	}

	[SecurityCritical]
	internal static void wq()
	{
		Module1._app_exit_callback();
	}

	[SecurityCritical]
	internal static unsafe int wr(void* cookie)
	{
		// Native exit callbacks run first, then ml is cleared. _cexit and the state reset happen
		// only when ms is set, and ms is cleared so that they are not repeated.
		Module1._exit_callback();
		Module1.ml = false;
		if (Module1.ms)
		{
			Module1._cexit();
			Module1.__native_startup_state = __enative_startup_state.__uninitialized;
			Module1.ms = false;
		}
		Module1.mo = false;
		return 0;
	}

	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void wt(object source, EventArgs arguments)
	{
		// Both guards are needed: mj must be nonzero, and the Exchange lets exactly one caller
		// through, because it returns 0 only for the first thread that swaps in 1.
		if (Module1.mj != 0 && Interlocked.Exchange(ref Module1.mh, 1) == 0)
		{
			// The decrement result is taken before wq runs; ws follows only for the caller that
			// brought mp to zero.
			bool flag = Interlocked.Decrement(ref Module1.mp) == 0;
			Module1.wq();
			if (flag)
			{
				Module1.ws();
			}
		}
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void wu(LanguageSupport* languageSupport, Exception innerException)
	{
		try
		{
			// Undoes wx's increment of mp after a load failure; if wq or ws throws, vq throws
			// again with both exceptions attached.
			bool flag = Interlocked.Decrement(ref Module1.mp) == 0;
			Module1.wq();
			if (flag)
			{
				Module1.ws();
			}
		}
		catch (Exception ex)
		{
			Module1.vq(innerException, ex);
		}
		catch
		{
			Module1.vq(innerException, null);
		}
	}

	[SecurityCritical]
	internal static unsafe LanguageSupport* wv(LanguageSupport* languageSupport)
	{
		Module1.wy((ar*) languageSupport);
		return languageSupport;
	}

	[SecurityCritical]
	internal static unsafe void ww(LanguageSupport* languageSupport)
	{
		Module1.wz((ar*) languageSupport);
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void wx(LanguageSupport* languageSupport)
	{
		// flag records whether mp was incremented, so the catch blocks undo the increment only
		// when it really happened.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Module1.xa((ar*) languageSupport, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// Running the increment and the flag assignment in a finally block of a
				// constrained region keeps a thread abort from falling between them.
				Interlocked.Increment(ref Module1.mp);
				flag = true;
			}
			Module1.wp(languageSupport);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				Module1.wu(languageSupport, ex);
			}
			// The message is read back from the handle, so the ModuleLoadException names the last
			// phase whose text was stored by xa, in wk, wo or at the top of this method.
			Module1.vr(Module1.xb((ar*) languageSupport), ex);
		}
		catch
		{
			if (flag)
			{
				Module1.wu(languageSupport, null);
			}
			Module1.vr(Module1.xb((ar*) languageSupport), null);
		}
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ar* wy(ar* handle)
	{
		// The first 8 bytes behind handle hold a GCHandle with a null target; wy must run before
		// xa, xb or wz use the slot.
		IntPtr value = (IntPtr) GCHandle.Alloc(null);
		*(long*)handle = (long) value.ToPointer();
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void wz(ar* handle)
	{
		// Frees the GCHandle and zeroes the slot, so a later xa or xb on it would cast a zero
		// pointer and fail.
		IntPtr intPtr = new IntPtr(*(long*)handle);
		GCHandle gchandle = (GCHandle) intPtr;
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ar* xa(ar* handle, string message)
	{
		IntPtr intPtr = new IntPtr(*(long*)handle);
		GCHandle gchandle = (GCHandle) intPtr;
		// Replaces the handle's target with message; the handle itself stays the same.
		gchandle.Target = message;
		return handle;
	}

	[SecuritySafeCritical]
	internal static unsafe string xb(ar* handle)
	{
		IntPtr intPtr = new IntPtr(*(long*)handle);
		GCHandle gchandle = (GCHandle) intPtr;
		// Returns whatever xa stored last, or null if xa has never run since wy.
		return (string) gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ValueType xd()
	{
		// A null nd gives null instead of a default GCHandle, which is what lets the result be
		// used as a presence check.
		if (Module1.nd != null)
		{
			IntPtr value = new IntPtr(Module1.nd);
			return (ValueType) GCHandle.FromIntPtr(value);
		}
		return null;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void xe(object value)
	{
		Module1.nd = null;
		Module1.xf(value);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool xi()
	{
		ValueType valueType = Module1.xg();
		return valueType != null;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void xj()
	{
		// The first call creates the state through xe and starts nc at 0, so after the increment
		// nc is 1; later calls only increment.
		if (!Module1.xi())
		{
			Module1.xe(new object());
			Module1.nc = 0;
		}
		Module1.nc++;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void xk()
	{
		// Calls must balance with xj: two xj calls followed by two xk calls reach 0 and call xh
		// once.
		Module1.nc--;
		if (Module1.nc == 0)
		{
			Module1.xh();
		}
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	[SecurityCritical]
	internal static bool xl()
	{
		// Increments the use count, then reports whether the state from xg is actually present.
		Module1.xj();
		return Module1.xi();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void xm()
	{
		Module1.xk();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		int result = 0;
		if (Module1.xl())
		{
			// 256 bytes hold 32 eight-byte function pointers; begin and end both point at the
			// block, so the list starts empty, and only the encoded pointer is kept.
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			Module1.na = (delegate*<void>*) Module1.EncodePointer(intPtr.ToPointer());
			Module1.nb = Module1.na;
			Module1.mz = 32UL;
			result = 1;
		}
		// Returns 0 without allocating when xl reports no state; _initatexit_app_domain returns 1
		// in that case.
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		if (Module1.xl())
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			Module1.__onexitbegin_app_domain = (delegate*<void>*) Module1.EncodePointer(intPtr.ToPointer());
			Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
			Module1.__exit_list_size_app_domain = 32UL;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle xn()
	{
		// The handle comes from the module that defines ThisModule, so tokens resolved in xo are
		// looked up in that module's metadata.
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe delegate*<void*> xo(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = Module1.xn();
		// The incoming pointer value is treated as a metadata token, resolved to a method, and its
		// native entry point is returned as a callable pointer.
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>) functionPointer.ToPointer();
	}
}
