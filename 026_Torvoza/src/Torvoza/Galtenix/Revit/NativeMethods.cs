/*
 * Imports user32's SwitchToThisWindow to bring a window forward by its handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Revit
{
    internal class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern void SwitchToThisWindow(IntPtr wndHdl, bool altTab);
    }
}
