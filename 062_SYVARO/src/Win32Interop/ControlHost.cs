using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace SYVARO.Win32Interop
{
    /// <summary>
    /// Hosts an existing old-style control, given by its window handle, inside WPF: the control is
    /// parented into the host's window at the given size and given back to its own parent when the
    /// host goes, since the control outlives the host (a new host adopts it on each Loaded).
    /// </summary>
    public class ControlHost : HwndHost
    {
        private readonly IntPtr controlHandle;
        private IntPtr formerParent;
        private int width;
        private int height;

        public ControlHost(IntPtr controlHandle, double height, double width)
        {
            this.controlHandle = controlHandle;
            this.height = (int)height;
            this.width = (int)width;
        }

        public void ChangeSize(double width, double height)
        {
            this.width = (int)width;
            this.height = (int)height;
            MoveWindow(controlHandle, 0, 0, this.width, this.height, true);
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            formerParent = SetParent(controlHandle, hwndParent.Handle);
            MoveWindow(controlHandle, 0, 0, width, height, true);
            return new HandleRef(this, controlHandle);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            SetParent(hwnd.Handle, formerParent);
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);
    }
}
