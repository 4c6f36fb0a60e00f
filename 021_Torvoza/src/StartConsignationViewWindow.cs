/*
 * Static entry points that open a consignation view for the current project under a native owner
 * handle, and later dispose of it.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;

using Torvoza.Galtenix.Classes;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class StartConsignationViewWindow
{
	/// <summary>
	/// Holds only the most recent window. A second Start replaces the reference, and Dispose needs
	/// a prior Start.
	/// </summary>
	public static ConsignationViewWindow oWin;

	public static unsafe IntPtr Start(IntPtr ptrOwner)
	{
		oWin = new ConsignationViewWindow((__Usual)ptrOwner, __Usual.op_Implicit((object)Project.CurrentInstance));
		oWin.Show();
		return (IntPtr)oWin.Handle();
	}

	public static void Dispose()
	{
		oWin.Dispose();
	}
}
