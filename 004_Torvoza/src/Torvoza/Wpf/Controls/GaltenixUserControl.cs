/*
 * Once loaded, hooks the Win32 message processing of the hosting window and answers WM_GETDLGCODE
 * itself, claiming arrows, characters and all other keys. The hook is added in the Loaded handler
 * because a presentation source is only found once the control is connected to a shown visual
 * tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Torvoza.Wpf.Controls
{
    /// <summary>
    /// This UserControl works just like a regular UserControl
    /// except that it handles Navigation Keys (arrows/TAB/etc)
    /// itself and doesn't pass them off to the highest level
    /// WPF Window.
    /// </summary>
    public class GaltenixUserControl : UserControl
    {

        private const uint DLGC_WANTARROWS = 0x0001;
        private const uint DLGC_WANTTAB = 0x0002;
        private const uint DLGC_WANTALLKEYS = 0x0004;
        private const uint DLGC_HASSETSEL = 0x0008;
        private const uint DLGC_WANTCHARS = 0x0080;

        private const uint WM_GETDLGCODE = 0x0087;



        public GaltenixUserControl()
        {
            this.Loaded += (sender, e) =>
            {
                // Null when the control has no Win32-backed source; then no hook is added and keys
                // keep their default handling.
                var hwndSource = (PresentationSource.FromVisual(this) as HwndSource);
                if (hwndSource != null) // null check
                {
                    hwndSource.AddHook(new HwndSourceHook(this.ChildHwndSourceHook));
                }
            };


        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var hwndSource = (PresentationSource.FromVisual(this) as HwndSource);
            if (hwndSource != null) // null check
            {
                hwndSource.AddHook(new HwndSourceHook(this.ChildHwndSourceHook));
            }
        }


        /// <summary>
        /// Called for each message to the host window; leaving handled false lets WPF process every
        /// other message normally.
        /// </summary>
        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam,
                                           IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETDLGCODE)
            {
                handled = true;
                // These flags ask Windows to deliver the keys to the window instead of using them
                // for dialog navigation.
                return (IntPtr)(DLGC_HASSETSEL | DLGC_WANTALLKEYS | DLGC_WANTARROWS | DLGC_WANTCHARS);
            }

            return IntPtr.Zero;
        }
    }
}
