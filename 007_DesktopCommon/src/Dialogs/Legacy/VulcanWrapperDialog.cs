/*
 * Hosts a Vulcan dialog inside a WPF DialogWindow: once the native window handle exists, the
 * content host builds the dialog on it, supplies the caption, optionally draws its controls and
 * becomes the window content. The window closes on Escape or when the host raises its closing
 * event, and it is centred over its owner after rendering. Win32DialogParameters bundles a parent
 * handle with a width and height.
 */
using System;
using System.Windows;

using System.Windows.Input;
using Frontend.WPF.Dialogs;
using Infrastructure.Attributes;
using JetBrains.Annotations;

namespace Desktop.Common.Dialogs.Legacy
{
    [UsedImplicitly]
    public partial class VulcanWrapperDialog : DialogWindow
    {
        readonly DialogContentHost contentHost;

        public VulcanWrapperDialog(DialogContentHost contentHost)
        {
            this.contentHost = contentHost;
            InitializeComponent();
            // SourceInitialized is the first point where the window handle exists, which
            // BuildVulcanDialog needs.
            SourceInitialized += VulcanWrapperDialog_SourceInitialized;
            Loaded += OnLoaded;
            KeyDown += OnKeyDown;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            // Centring waits until content is rendered, when ActualWidth and ActualHeight hold the
            // real size; focus goes to the host afterwards.
            CenterWindowToOwner(Owner);
            base.OnContentRendered(e);
            contentHost.SetFocus();
        }

        void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Escape)
            {
                Close();
            }
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Left and Top are set to the virtual screen's width and height; OnContentRendered
            // later replaces them with the centred position.
            Left = System.Windows.Forms.SystemInformation.VirtualScreen.Width;
            Top = System.Windows.Forms.SystemInformation.VirtualScreen.Height;
        }

        void VulcanWrapperDialog_SourceInitialized(object sender, EventArgs e)
        {
            var ptr = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            contentHost.BuildVulcanDialog(ptr);
            Title = contentHost.VulcanDialog.GetCaption();

            if (contentHost.VulcanDialog is IVulcanDialogThatDrawControls)
            {
                ((IVulcanDialogThatDrawControls)contentHost.VulcanDialog).DrawControls();
            }

            Content = contentHost;

            contentHost.DialogClosingEvent += VulcanDialogClosing;
        }

        void VulcanDialogClosing(int exitCode)
        {
            // Unsubscribes before closing, so this handler runs at most once.
            contentHost.DialogClosingEvent.RemoveHandler(VulcanDialogClosing);
            Close();
        }

        void CenterWindowToOwner(Window owner)
        {
            double x, y;
            if (owner.WindowState == WindowState.Minimized || owner.WindowState == WindowState.Maximized)
            {
                var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(owner).Handle);
                x = screen.WorkingArea.Left;
                y = screen.WorkingArea.Top;
            }
            else
            {
                x = owner.Left;
                y = owner.Top;
            }

            // Example: an owner at Left 100 and 800 wide with a 400-wide dialog gives Left 100 +
            // (800 - 400) / 2 = 300. A minimized or maximized owner uses its screen's working-area
            // corner as the origin instead.
            Left = x + (owner.ActualWidth - ActualWidth) / 2;
            Top = y + (owner.ActualHeight - ActualHeight) / 2;

            // When centring gives a negative Top, e.g. a dialog taller than an owner near the
            // screen top, the top edge is aligned with y.
            if (Top < 0)
            {
                Top = y;
            }
        }
    }

    public class Win32DialogParameters
    {
        public Win32DialogParameters(IntPtr parent, int width, int height)
        {
            Parent = parent;
            Width = width;
            Height = height;
        }

        [MaybeNull] public IntPtr Parent { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
