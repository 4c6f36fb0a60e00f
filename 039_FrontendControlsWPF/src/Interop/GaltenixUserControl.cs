using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Frontend.Controls.WPF.Interop
{
    /// <summary>
    /// A user control that keeps all keys (arrows, tab, characters) when it is hosted in a non-WPF
    /// window (a CAD host's dialog), by answering WM_GETDLGCODE itself. 004 holds the same control as
    /// Torvoza.Wpf.Controls.GaltenixUserControl, which this assembly can't reference.
    /// </summary>
    public class GaltenixUserControl : UserControl
    {
        private const uint DLGC_WANTARROWS = 0x0001;
        private const uint DLGC_HASSETSEL = 0x0008;
        private const uint DLGC_WANTALLKEYS = 0x0004;
        private const uint DLGC_WANTCHARS = 0x0080;
        private const int WM_GETDLGCODE = 0x0087;

        public GaltenixUserControl()
        {
            Loaded += (sender, args) =>
            {
                if (PresentationSource.FromVisual(this) is HwndSource hwndSource)
                    hwndSource.AddHook(ChildHwndSourceHook);
            };
        }

        private static IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != WM_GETDLGCODE)
                return IntPtr.Zero;

            handled = true;
            return (IntPtr)(DLGC_HASSETSEL | DLGC_WANTALLKEYS | DLGC_WANTARROWS | DLGC_WANTCHARS);
        }
    }
}
