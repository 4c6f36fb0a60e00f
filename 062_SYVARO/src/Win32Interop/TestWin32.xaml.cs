/*
 * Test window that takes a native control handle as an int and, once its UI is ready, places it in
 * Host through a 100-by-100 ControlHost.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SYVARO.Win32Interop
{
    public partial class TestWin32
    {
        private readonly IntPtr controlHandle;

        public TestWin32(Int32 controlHandle)
        {
            // Widened from Int32 to IntPtr once, at construction.
            this.controlHandle = new IntPtr(controlHandle);
            this.InitializeComponent();
        }

        [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
        private void On_UIReady(object sender, EventArgs e)
        {
            ControlHost controlHost = new ControlHost(
                this.controlHandle,
                100d,
                100d);

            this.Host.Child = controlHost;
        }
    }
}
