using System.Windows;

namespace Frontend.WPF
{
    /// <summary>
    /// Finds resources of the client application by key.
    /// </summary>
    public interface IResourceLocator
    {
        TResource TryFind<TResource>(string key) where TResource : DependencyObject;

        TTemplate TryFindTemplate<TTemplate>(string key) where TTemplate : FrameworkTemplate;
    }
}
