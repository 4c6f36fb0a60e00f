/*
 * Embeds a native control, given by handle, in the Host element. The ControlHost is created when
 * the control loads and is resized whenever this control's size changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace SYVARO.Win32Interop
{
    /// <summary>
    /// Interaction logic for Win32UserControl.xaml
    /// </summary>
    public partial class Win32UserControl
    {
        private readonly IntPtr controlHandle;
        private ControlHost control;

        public Win32UserControl(Int32 controlHandle)
        {
            this.controlHandle = new IntPtr(controlHandle);

            InitializeComponent();

            SizeChanged += Win32UserControl_SizeChanged;
        }

        private void Win32UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes before Loaded are ignored, because no host exists yet.
            if (control != null)
            {
                control.ChangeSize(e.NewSize.Width, e.NewSize.Height);
            }
        }

        private void Win32UserControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Created on Loaded so that Host has a laid-out ActualHeight and ActualWidth to start
            // from.
            control = new ControlHost(
                controlHandle,
                Host.ActualHeight,
                Host.ActualWidth);

            Host.Child = control;
        }
    }
}
