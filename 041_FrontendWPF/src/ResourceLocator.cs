/*
 * Looks up resources by key in the application object's resource scope and casts them. A missing
 * key or a resource of another type yields null rather than an exception.
 */
using Frontend.Infrastructure;
using System.Windows;

namespace Frontend.WPF
{
    public class ResourceLocator : IResourceLocator
    {
        public TResource TryFind<TResource>(string key) where TResource : DependencyObject
        {
            return GaltenixClient.Current.TryFindResource(key) as TResource;
        }

        public TTEmplate TryFindTemplate<TTEmplate>(string key) where TTEmplate : FrameworkTemplate
        {
            return GaltenixClient.Current.TryFindResource(key) as TTEmplate;
        }
    }
}
