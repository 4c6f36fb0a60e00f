using System;
using System.Collections.Generic;
using System.Windows;

namespace Frontend.Infrastructure
{
    /// <summary>
    /// Loads dictionaries of the client's resource assembly (Frontend.Resources.WPF) for hosts
    /// without the client's WPF application (the CAD plug-ins).
    /// </summary>
    public static class ResourceDictionaryLoadHelper
    {
        private const string ResourceAssemblyRoot = "pack://application:,,,/Frontend.Resources.WPF;component/";

        /// <summary>
        /// One dictionary that merges the given ones, in order (later keys win); the paths are
        /// relative to the resource assembly, e.g. "Resources/icons_common.xaml".
        /// </summary>
        public static ResourceDictionary LoadResourceDictionaries(IList<string> resourceDictionaryPaths)
        {
            var resources = new ResourceDictionary();
            foreach (var path in resourceDictionaryPaths)
            {
                resources.MergedDictionaries.Add(new ResourceDictionary
                {
                    Source = new Uri(ResourceAssemblyRoot + path.TrimStart('/'), UriKind.Absolute)
                });
            }

            return resources;
        }
    }
}
