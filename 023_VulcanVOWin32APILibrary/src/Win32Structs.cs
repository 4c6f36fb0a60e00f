/*
 * Sequential layout keeps the fields in declaration order and packs them as native C does, so a
 * pointer to a Win32 structure can be read and written field by field through these types. Each
 * one repeats its native counterpart's leading fields in order, and several stop after the first
 * field.
 */
using System.Runtime.InteropServices;

#pragma warning disable 1591

// The Win32 structures that this library's functions take by pointer. There is no Win32 GUI
// here: they only give the pointers a type; the fields are those that the program reads.
namespace Vulcan.VO
{
	/// <summary>
	/// Four ints in the order left, top, right, bottom, matching the native rectangle.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct _winRECT { public int left, top, right, bottom; }
	[StructLayout(LayoutKind.Sequential)] public struct _winPOINT { public int x, y; }
	[StructLayout(LayoutKind.Sequential)] public struct _winTC_ITEM { public uint mask; }
	[StructLayout(LayoutKind.Sequential)] public struct _winLV_ITEM { public uint mask; public int iItem, iSubItem; }
	[StructLayout(LayoutKind.Sequential)] public struct _winLV_COLUMN { public uint mask; }
	[StructLayout(LayoutKind.Sequential)] public struct _winHD_ITEM { public uint mask; }
	/// <summary>
	/// The full item layout in native order; the handles and pointers are IntPtr, so the struct's
	/// size follows the process's pointer width.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct _winTV_ITEM { public uint mask; public System.IntPtr hItem; public uint state, stateMask; public System.IntPtr pszText; public int cchTextMax, iImage, iSelectedImage, cChildren; public System.IntPtr lParam; }
	[StructLayout(LayoutKind.Sequential)] public struct _winDLGTEMPLATE { public uint style; }
	[StructLayout(LayoutKind.Sequential)] public struct _winTV_SORTCB { public System.IntPtr hParent; }
	[StructLayout(LayoutKind.Sequential)] public struct _winTV_INSERTSTRUCT { public System.IntPtr hParent, hInsertAfter; }
	/// <summary>
	/// The point is embedded inline, so flags comes right after its two ints and hItem after flags.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct _winTV_HITTESTINFO { public _winPOINT pt; public uint flags; public System.IntPtr hItem; }
	[StructLayout(LayoutKind.Sequential)] public struct _winTC_HITTESTINFO { public _winPOINT pt; public uint flags; }
	[StructLayout(LayoutKind.Sequential)] public struct _winLV_HITTESTINFO { public _winPOINT pt; public uint flags; public int iItem; }
	[StructLayout(LayoutKind.Sequential)] public struct _winLV_FINDINFO { public uint flags; }
	[StructLayout(LayoutKind.Sequential)] public struct _winHD_LAYOUT { public System.IntPtr prc, pwpos; }
	[StructLayout(LayoutKind.Sequential)] public struct _winRASADPARAMS { public uint dwSize; }
	/// <summary>
	/// cbSize comes first, as in the native structure, where it holds the structure's size.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct _winMENUITEMINFO { public uint cbSize, fMask, fType, fState, wID; public System.IntPtr hSubMenu, hbmpChecked, hbmpUnchecked, dwItemData, dwTypeData; public uint cch; public System.IntPtr hbmpItem; }
	[StructLayout(LayoutKind.Sequential)] public struct _winEXCEPINFO { public ushort wCode; }
	/// <summary>
	/// The bitmap header's eleven fields in native order, biSize first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct _WINBITMAPINFOHEADER { public uint biSize; public int biWidth, biHeight; public ushort biPlanes, biBitCount; public uint biCompression, biSizeImage; public int biXPelsPerMeter, biYPelsPerMeter; public uint biClrUsed, biClrImportant; }
	/// <summary>
	/// Eight ushorts from year to milliseconds, in native order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct _WINSYSTEMTIME { public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; }
	/// <summary>
	/// The header is embedded inline and is followed by a single uint, which covers only the first
	/// color entry.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct _WINBITMAPINFO { public _WINBITMAPINFOHEADER bmiHeader; public uint bmiColors; }
}
