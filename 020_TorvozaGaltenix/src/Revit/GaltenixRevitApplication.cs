/*
 * Hosts the frontend inside Revit as a plugin client application. The constructor loads the
 * resource dictionaries that FindResource and TryFindResource later read from, and it captures the
 * creating thread's dispatcher. MainWindow is a hidden WPF window owned by the native Revit window
 * handle; it is built on first access, not in the constructor. The spell-checking culture is
 * fetched from the DI container on first read and cached in a field for later reads.
 */
namespace Torvoza.Galtenix.Revit
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Frontend.Infrastructure;

    using Infrastructure;
    using Infrastructure.Helpers;
    using DI = Frontend.Infrastructure.DI;

    internal sealed class GaltenixRevitApplication : IGaltenixClientApplication
    {
        /// <summary>
        /// Native handle of the host window; it becomes the Win32 owner of the hidden WPF window
        /// built in WrapProcessMainWindow.
        /// </summary>
        private readonly IntPtr mainWindowHandle;
        /// <summary>
        /// Lazy, so the hidden window is only created and shown when MainWindow is first read.
        /// </summary>
        private readonly Lazy<Window> lazyMainWindow;
        private CultureInfo spellCheckingCulture;

        /// <summary>
        /// Stays null until WrapProcessMainWindow runs. Keeping it in a field ties the interop
        /// wrapper's lifetime to this object.
        /// </summary>
        private WindowInteropHelper mainWindowWrapper;

        public GaltenixRevitApplication(IntPtr mainWindowHandle)
        {
            this.mainWindowHandle = mainWindowHandle;

            // Resources that will not be used but are necessary.
            var additionalResourceDictionaryList = new List<string>
                                                       {
                                                           @"ResourceDictionaryVault/Common/Themes/generic.xaml",
                                                           @"ResourceDictionaryVault/Plugins/Themes/Plugins.xaml",
                                                           @"Resources/icons_common.xaml"
                                                       };

            // Must be filled before any resource lookup, because TryFindResource indexes this
            // dictionary directly.
            this.Resources = ResourceDictionaryLoadHelper.LoadResourceDictionaries(additionalResourceDictionaryList);
            this.lazyMainWindow = new Lazy<Window>(this.WrapProcessMainWindow);
        }

        /// <summary>
        ///     Gets the spell checking culture.
        /// </summary>
        public CultureInfo SpellCheckingCulture => this.spellCheckingCulture
                                                   ?? (this.spellCheckingCulture =
                                                           DI.Container.Instance.Get<ISupportedLanguagesHelper>()
                                                               .GetSupportedLanguages());

        /// <summary>
        ///     Gets the WPF main window.
        /// </summary>
        public Window MainWindow
        {
            get
            {
                // Important: memory leak prevention
                GC.KeepAlive(this.mainWindowWrapper);
                // On the first read the wrapper field above is still null, because it is only
                // assigned while Value runs WrapProcessMainWindow.
                return this.lazyMainWindow.Value;
            }
        }

        /// <summary>
        ///     Gets the main window handle.
        /// </summary>
        public IntPtr MainWindowHandle => this.mainWindowHandle;

        /// <summary>
        ///     Gets or sets the resources.
        /// </summary>
        public ResourceDictionary Resources { get; set; }

        /// <summary>
        ///     Gets the dispatcher.
        /// </summary>
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;

        /// <summary>
        ///     Gets a value indicating whether it is plugin.
        /// </summary>
        public bool IsPlugin => true;

        /// <summary>
        ///     Gets the type of the application.
        /// </summary>
        public ApplicationType ApplicationType => ApplicationType.Plugin;

        /// <summary>
        ///     Finds the resource.
        /// </summary>
        /// <param name="resourceKey"> The resource key. </param>
        /// <returns> Resource object. </returns>
        public object FindResource(object resourceKey)
        {
            var resource = this.TryFindResource(resourceKey);
            // A missing key can come back as null from the dictionary indexer or as UnsetValue, so
            // both count as not found.
            if (resource == DependencyProperty.UnsetValue || resource == null)
            {
                throw new ResourceReferenceKeyNotFoundException("Revit plugin: Resource not found", resourceKey);
            }

            return resource;
        }

        public object TryFindResource(object resourceKey)
        {
            // Only this dictionary is searched. There is no fallback to application-level
            // resources.
            return this.Resources[resourceKey];
        }

        private Window WrapProcessMainWindow()
        {
            // WPF makes the first window created in an application its MainWindow when none is
            // set. The current value is saved here so it can be put back after the dummy window
            // exists.
            var wpfMainWindow = System.Windows.Application.Current?.MainWindow;

            // Creating a temporary dummy window to track the memory leak.
            var mainWindow = new Window
                                 {
                                     Title = "Hidden revit main WPF window",
                                     Visibility = Visibility.Hidden,
                                     WindowState = WindowState.Minimized,
                                     WindowStyle = WindowStyle.None,
                                     ShowInTaskbar = false,
                                     Background = Brushes.Transparent
                                 };
            // Setting Owner to the native handle makes the hidden window a child of the Revit
            // window. This is done before Show.
            this.mainWindowWrapper = new WindowInteropHelper(mainWindow) { Owner = this.mainWindowHandle };
            mainWindow.Show();

            // With no WPF Application object running, there is no MainWindow to restore.
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.MainWindow = wpfMainWindow;
            }

            return mainWindow;
        }
    }
}
