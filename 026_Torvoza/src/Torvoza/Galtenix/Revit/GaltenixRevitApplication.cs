/*
 * Supplies the WPF application services the plugin runs against inside Revit. The constructor
 * loads three resource dictionaries, and both resource lookups search that one dictionary. The
 * dispatcher is captured from the thread that constructs the object. MainWindow builds its window
 * only on first access. That window is a hidden, borderless WPF window owned by the Revit window
 * handle given to the constructor. After showing it, the code writes the previous
 * Application.Current.MainWindow back, so the process-wide main window is left as it was.
 */
using Autodesk.Revit.UI;
using Frontend.Infrastructure;
using Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using DI = Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.Revit
{
    internal sealed class GaltenixRevitApplication : IGaltenixClientApplication
    {
        #region Fields

        private readonly IntPtr mainWindowHandle;
        /// <summary>
        /// Lazy&lt;Window&gt; built from a Func uses the thread-safe default mode, so
        /// WrapProcessMainWindow runs at most once even if MainWindow is first read from several
        /// threads.
        /// </summary>
        private readonly Lazy<Window> lazyMainWindow;

        private CultureInfo spellCheckingCulture;
        /// <summary>
        /// Null until WrapProcessMainWindow runs. It then holds the interop helper that ties the
        /// hidden window to the Revit handle, and MainWindow keeps it reachable.
        /// </summary>
        private WindowInteropHelper mainWindowWrapper;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Resources are loaded eagerly here, but no window is created. The hidden window waits
        /// until MainWindow is first read, so constructing this object has no visible effect.
        /// </summary>
        public GaltenixRevitApplication(IntPtr mainWindowHandle)
        {
            this.mainWindowHandle = mainWindowHandle;

            List<string> resourceDictionariesPaths = new List<string> {
                "ResourceDictionaryVault/Common/Themes/generic.xaml",
                "ResourceDictionaryVault/Plugins/Themes/Plugins.xaml",
                "Resources/icons_common.xaml"
            };

            this.Resources = ResourceDictionaryLoadHelper.LoadResourceDictionaries(resourceDictionariesPaths);

            this.lazyMainWindow = new Lazy<Window>(WrapProcessMainWindow);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Resolved from the container on the first read and stored in the field. If that
        /// resolution yields null, the next read asks the container again.
        /// </summary>
        public CultureInfo SpellCheckingCulture => spellCheckingCulture ?? (spellCheckingCulture = DI.Container.Instance.Get<ISupportedLanguagesHelper>().GetDefaultCultureInfo());

        public Window MainWindow
        {
            get
            {
                GC.KeepAlive(this.mainWindowWrapper); // Wrapper window might get finalized by GC, causing hunged Revit.
                return this.lazyMainWindow.Value;
            }
        }

        public IntPtr MainWindowHandle => this.mainWindowHandle;

        public ResourceDictionary Resources { get; set; }

        /// <summary>
        /// The dispatcher of the thread that made the application, Revit's UI thread.
        /// </summary>
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;

        public bool IsPlugin => true;

        public ApplicationType ApplicationType => ApplicationType.Plugin;

        #endregion Properties

        #region Methods

        /// <summary>
        /// A key counts as missing when the lookup yields either DependencyProperty.UnsetValue or
        /// null, so a key stored with a null value also throws here.
        /// </summary>
        public object FindResource(object resourceKey)
        {
            object resource = TryFindResource(resourceKey);
            if (resource == DependencyProperty.UnsetValue || resource == null)
                throw new ResourceReferenceKeyNotFoundException("Revit plugin: Resource not found", resourceKey);

            return resource;
        }

        /// <summary>
        /// The ResourceDictionary indexer returns null for an absent key instead of throwing, so
        /// callers of this method must check for null.
        /// </summary>
        public object TryFindResource(object resourceKey) => this.Resources[resourceKey];

        /// <summary>
        /// Reads Application.Current.MainWindow before the new Window is constructed, because
        /// creating and showing a window can make it the application's main window. The captured
        /// value is restored at the end.
        /// </summary>
        private Window WrapProcessMainWindow()
        {
            Window revitApiMainWindow = Application.Current?.MainWindow;
            var wpfProcessMainWindow = new Window
            {
                Title = "Hidden revit main WPF window",
                Visibility = Visibility.Hidden,
                WindowState = WindowState.Minimized,
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false,
                Background = Brushes.Transparent
            };

            // Attach to Window so that it will not prevent Revit to shutdown on Exit
            this.mainWindowWrapper = new WindowInteropHelper(wpfProcessMainWindow)
            {
                Owner = mainWindowHandle
            };
            // The owner handle is assigned before Show, so the native window is created already
            // owned by the Revit window.
            wpfProcessMainWindow.Show();

            // Resurrect MainWindow shadow so that it will not lead to hunged Revit on a later stage
            if (Application.Current != null)
                Application.Current.MainWindow = revitApiMainWindow;

            // The window becomes the Lazy value, so this same instance is returned for the
            // lifetime of the object.
            return wpfProcessMainWindow;
        }

        #endregion Methods
    }
}
