/*
 * Adapts the running WPF Application to IGaltenixClientApplication, so libraries without a WPF
 * dependency can reach the main window, its native handle, resources and the dispatcher. Each
 * member reads Application.Current on every access, and the adapter reports itself as a client,
 * not a plug-in.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Frontend.Infrastructure;

namespace Galtenix.Client
{
    /// <summary>
    /// Adapter class for wrapping WPF client specific implementations for use in client libraries which cannot depend on WPF. 
    /// </summary>
    sealed class GaltenixWpfApplication : IGaltenixClientApplication
    {
        public Window MainWindow => Application.Current.MainWindow;
        /// <summary>
        /// Zero until the main window has a native window, because WindowInteropHelper creates no
        /// handle itself.
        /// </summary>
        public IntPtr MainWindowHandle => new WindowInteropHelper(MainWindow).Handle;
        public ResourceDictionary Resources => Application.Current.Resources;
        public Dispatcher Dispatcher => Application.Current.Dispatcher;
        public bool IsPlugin => false;
        public ApplicationType ApplicationType => ApplicationType.Client;

        /// <summary>
        /// Spell checking follows the UI culture of whichever thread reads this property.
        /// </summary>
        public CultureInfo SpellCheckingCulture => Thread.CurrentThread.CurrentUICulture;

        public object FindResource(object resourceKey)
        {
            return Application.Current.FindResource(resourceKey);
        }

        public object TryFindResource(object resourceKey)
        {
            return Application.Current.TryFindResource(resourceKey);
        }
    }
}
