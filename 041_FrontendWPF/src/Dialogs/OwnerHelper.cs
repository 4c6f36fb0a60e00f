/*
 * Gives a WPF window a native owner taken from the current client's main window handle. Nothing
 * happens when no client exists or the handle no longer names a window, and the WPF Owner property
 * stays unset either way.
 */
namespace Frontend.WPF.Dialogs
{
    using System.Windows;
    using System.Windows.Interop;
    using Frontend.Infrastructure;

    public static class OwnerHelper
    {
        public static void SetOwnerFromProcess(Window dialogWindow)
        {
            if (GaltenixClient.Current == null)
            {
                return;
            }

            var wih = new WindowInteropHelper(dialogWindow);
            // IsWindow rejects a handle that no longer refers to a live window before it is used
            // as the owner.
            if (NativeMethods.IsWindow(GaltenixClient.Current.MainWindowHandle))
            {
                wih.Owner = GaltenixClient.Current.MainWindowHandle;
            }
        }
    }
}
