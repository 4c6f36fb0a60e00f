using System;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;

namespace Frontend.Infrastructure {
    public enum ApplicationType {
        Client,
        Plugin
    }

    /// <summary>
    /// The host the client libraries run in (the desktop client or a CAD plug-in): its main window,
    /// resources and dispatcher.
    /// </summary>
    public interface IGaltenixClientApplication {
        Window MainWindow { get; }
        IntPtr MainWindowHandle { get; }
        ResourceDictionary Resources { get; }
        Dispatcher Dispatcher { get; }
        bool IsPlugin { get; }
        ApplicationType ApplicationType { get; }
        CultureInfo SpellCheckingCulture { get; }
        object FindResource(object resourceKey);
        object TryFindResource(object resourceKey);
    }
}
