/*
 * Supplies one WPF resource dictionary, SystemDataTemplates.xaml, loaded from an absolute pack URI
 * in the Desktop.Systems assembly, for registration with the resource dictionary vault.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Frontend.Resources.WPF.ResourceDictionaryVault;

namespace Desktop.Systems.Lists
{
    public class ComponentListResourceDictionaryRegistrator : IHaveResourceDictionariesToRegister
    {
        public IEnumerable<ResourceDictionary> GetDictionaries()
        {
            return new List<ResourceDictionary>
            {
                new ResourceDictionary
                {
                    Source = new System.Uri("pack://application:,,,/Desktop.Systems;component/Lists/SystemDataTemplates.xaml", UriKind.Absolute)
                }
            };
        }
    }
}
