/*
 * Stores a window's placement string in the current user's registry and applies it back. The
 * subkey is named after the window's class, so all windows of one class share a value. SaveSize
 * needs a window that already has a handle; SetSize passes the stored text to the native placement
 * helper.
 */
namespace Frontend.WPF.Windows
{
    using Microsoft.Win32;
    using System;
    using System.Windows;
    using System.Windows.Interop;

    public static class RegistrySizePersister
    {
        private const string Size = "WindowPlacement";
        private const string KeyValue = @"Software\galteNix\Windows\";

        public static void SaveSize(Window window)
        {
            // No handle means the window has not been created yet, so nothing is saved.
            if (GetHandle(window) == IntPtr.Zero)
                return;

            var str = NativeMethods.WindowPlacement.GetPlacement(GetHandle(window));
            // Empty placement text is not written, which keeps any earlier stored value.
            if (!string.IsNullOrEmpty(str))
                Key(window.GetType().Name).SetValue(Size, str);
        }

        public static void SetSize(Window window)
        {
            var obj = Key(window.GetType().Name).GetValue(Size);
            // Nothing stored yet leaves the window at its current placement.
            if (obj == null)
                return;

            NativeMethods.WindowPlacement.SetPlacement(GetHandle(window), obj.ToString());
        }

        private static IntPtr GetHandle(Window window)
        {
            return new WindowInteropHelper(window).Handle;
        }

        /// <summary>
        /// Opens the subkey for writing, creating it when absent.
        /// </summary>
        private static RegistryKey Key(string windowName)
        {
            return Registry.CurrentUser.OpenSubKey(KeyValue + windowName, true) ??
                   Registry.CurrentUser.CreateSubKey(KeyValue + windowName, RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
    }
}
