/*
 * Supplies the common data-template resource dictionary to whatever collects registrations through
 * IHaveResourceDictionariesToRegister.
 */
using System.Collections.Generic;
using System.Windows;
using Frontend.Resources.WPF.ResourceDictionaryVault;

namespace Desktop.Common.Resources
{
	public class ResourceDictionaryRegistration : IHaveResourceDictionariesToRegister
	{
		public IEnumerable<ResourceDictionary> GetDictionaries()
		{
			return new List<ResourceDictionary>
			{
				new ResourceDictionary
				{
					// An absolute pack URI resolves the XAML inside the Desktop.Common assembly.
					Source = new System.Uri("pack://application:,,,/Desktop.Common;component/Resources/RDCommonDataTemplates.xaml", System.UriKind.Absolute)
				}
			};

		}
	}
}
