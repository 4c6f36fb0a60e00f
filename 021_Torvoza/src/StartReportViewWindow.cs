/*
 * Opens the report view window for the current project, either unowned or owned by a native window
 * handle. The owned variant keeps the window in static oWin and returns its handle, and Dispose
 * releases that same window.
 */
using System;

using Torvoza.Galtenix.Classes;

using System.Windows.Forms;
using VulcanRTFuncs;

public class StartReportViewWindow
{
    public static ReportViewWindow oWin;

    public static void Start()
    {
        new ReportViewWindow(Vulcan.__Usual._NIL, Vulcan.__Usual.op_Implicit(ProjectBase.CurrentInstance)).Show();
    }

    public unsafe static nint Start(IntPtr ptrOwner)
    {
        oWin = new ReportViewWindow((Vulcan.__Usual)(System.IntPtr)ptrOwner.ToPointer(), Vulcan.__Usual.op_Implicit(ProjectBase.CurrentInstance));
        oWin.Show();
        return new IntPtr((nint)oWin.Handle());
    }

    public static void Dispose()
    {
        oWin.Dispose();
    }

}
