/*
 * Opens a TdbViewWindow for the current project under a native owner handle and returns that
 * window's handle; the window is kept for the TdbViewWindow property and Dispose.
 */
using System;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace CsProjectLibrary
{
    public class StartMidafenTopWindow
    {
        private TdbViewWindow oWindow;
        public virtual TdbViewWindow TdbViewWindow{get{return oWindow;}}

        public StartMidafenTopWindow()
        {
        }

        public virtual unsafe IntPtr Start(IntPtr ptrOwner)
        {
            oWindow = new TdbViewWindow((IntPtr)ptrOwner.ToPointer(), Vulcan.__Usual.op_Implicit((Torvoza.Galtenix.Classes.Project)ProjectBase.CurrentInstance));
            oWindow.Show();
            return new IntPtr((int)(IntPtr)oWindow.Handle());
        }
        public virtual void Dispose()
        {
            // Call only after Start, since oWindow is assigned nowhere else.
            oWindow.Dispose();
        }
    }
}
