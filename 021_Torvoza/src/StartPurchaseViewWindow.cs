/*
 * Opens a PurchaseViewWindow for the current project under a native owner handle and returns its
 * handle. Dispose disposes that static window, so Start must run first.
 */
using System;

public class StartPurchaseViewWindow
{
    public static PurchaseViewWindow oWin;

    public static unsafe IntPtr Start(IntPtr ptrOwner)
    {
        oWin = new PurchaseViewWindow((IntPtr)ptrOwner.ToPointer(), Vulcan.__Usual.op_Implicit(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance));
        oWin.Show();
        return new IntPtr((int)(System.IntPtr)oWin.Handle());
    }

    public static void Dispose()
    {
        oWin.Dispose();
    }
}
