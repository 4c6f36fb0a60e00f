using System;
using System.Windows;

namespace Frontend.Resources.WPF
{
    /// <summary>
    /// The WPF application of the client's windows: its resources are the shared theme.
    /// </summary>
    public class GaltenixApp : Application
    {
        public GaltenixApp()
        {
            Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Frontend.Resources.WPF;component/ResourceDictionaryVault/Common/Themes/generic.xaml", UriKind.Absolute)
            });
        }
    }
}
