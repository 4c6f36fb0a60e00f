/*
 * Hosts the WPF side of a plugin that runs inside a native ArchiCAD process. The constructor
 * registers the pack URI scheme if it is missing and builds the shared resource dictionary. It
 * keeps the host's main window handle and wraps it, on first use, in a hidden WPF window that
 * later windows can use as their owner. Resource lookups go only through that dictionary, not
 * through Application.Current.
 */
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Frontend.Infrastructure.DI;
using Infrastructure.Helpers;
using System.Windows.Threading;
using System.IO.Packaging;
using System.Windows.Media;
using System.Windows.Interop;
using System.Globalization;

namespace Torvoza.Galtenix.ArchiCAD
{
    internal sealed class GaltenixArchiCadApplication : IGaltenixClientApplication
    {
        private readonly Lazy<Window> lazyMainWindow;
        private WindowInteropHelper mainWindowWrapper;
        private CultureInfo spellCheckingCulture;

        public GaltenixArchiCadApplication(IntPtr mainWindowHandle)
        {
            if (UriParser.IsKnownScheme("pack") == false)
            {
                PackUriHelper.Create(new Uri("reliable://0"));

                Application.ResourceAssembly = typeof(Frontend.Resources.WPF.ResourceDictionaryVault.IHaveResourceDictionariesToRegister).Assembly;
            }

            IList<string> dictionaryUrls = new List<string>
            {
                "ResourceDictionaryVault/Common/Themes/generic.xaml",
                "ResourceDictionaryVault/Plugins/Themes/Plugins.xaml",
                "Resources/icons_common.xaml",
            };

            Resources = ResourceDictionaryLoadHelper.LoadResourceDictionaries(dictionaryUrls);

            // This icon dictionary comes from another assembly's component path. It is added after
            // the common dictionaries are loaded.
            Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/dalveTro;component/Resources/RDArchicadIcons.xaml", UriKind.RelativeOrAbsolute)
            });

            MainWindowHandle = mainWindowHandle;
            // Lazy, so the hidden wrapper window is created only on the first MainWindow access
            // and never during construction.
            this.lazyMainWindow = new Lazy<Window>(this.WrapProcessMainWindow);
        }

        /// <summary>
        /// Resolved from the DI container on first read and cached in the field, so later changes
        /// to the default culture are not seen.
        /// </summary>
        public CultureInfo SpellCheckingCulture => spellCheckingCulture ?? (spellCheckingCulture = Frontend.Infrastructure.DI.Container.Instance.Get<ISupportedLanguagesHelper>().GetDefaultCultureInfo());

        public Window MainWindow {
            get {
                // Prevent garbage collection
                GC.KeepAlive(this.mainWindowWrapper);

                return lazyMainWindow.Value;
            }
        }

        public IntPtr MainWindowHandle { get; }

        public ResourceDictionary Resources { get; }

        public bool IsPlugin => true;

        public ApplicationType ApplicationType => ApplicationType.Plugin;

        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;

        public object FindResource(object resourceKey)
        {
            object resource = TryFindResource(resourceKey);

            // Both UnsetValue and null count as missing, so callers get an exception instead of a
            // sentinel.
            if (resource == DependencyProperty.UnsetValue || resource == null)
            {
                throw new ResourceReferenceKeyNotFoundException("ArchiCAD plugin: Resource not found", resourceKey);
            }

            return resource;
        }

        public object TryFindResource(object resourceKey)
        {
            // A ResourceDictionary indexer returns null for an absent key, so TryFindResource
            // never throws for a missing key.
            return Resources[resourceKey];
        }

        private Window WrapProcessMainWindow()
        {
            // Read before the new Window is created. WPF can make a new window
            // Application.MainWindow when none is set, and restoring this value below keeps the
            // hidden window out of that role.
            var galtenixMainWindow = System.Windows.Application.Current?.MainWindow;
            
            var archiCadWindow = new Window()
            {
                Title = "Hidden archicad main WPF window",
                Visibility = Visibility.Hidden,
                WindowState = WindowState.Minimized,
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false,
                Background = Brushes.Transparent
            };

            // Owning the wrapper by the native handle makes WPF windows owned by it stay tied to
            // the ArchiCAD window.
            mainWindowWrapper = new WindowInteropHelper(archiCadWindow) { Owner = MainWindowHandle};

            // Show gives the window its own native handle. Minimized, borderless, transparent and
            // with no taskbar entry, it stays out of sight.
            archiCadWindow.Show();

            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.MainWindow = galtenixMainWindow;
            }

            return archiCadWindow;
        }
    }
}
