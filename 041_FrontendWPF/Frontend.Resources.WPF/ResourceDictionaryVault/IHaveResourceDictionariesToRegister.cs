using System.Collections.Generic;
using System.Windows;

namespace Frontend.Resources.WPF.ResourceDictionaryVault
{
    /// <summary>
    /// A module's resource dictionaries (data templates, icons) that the client merges into its
    /// application resources at start.
    /// </summary>
    public interface IHaveResourceDictionariesToRegister
    {
        IEnumerable<ResourceDictionary> GetDictionaries();
    }
}
