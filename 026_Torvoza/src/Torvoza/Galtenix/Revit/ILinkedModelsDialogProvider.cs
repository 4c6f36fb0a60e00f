/*
 * Lets the user pick linked documents to work with.
 */
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit
{
	public interface ILinkedModelsDialogProvider
	{
		/// <summary>
		/// Besides the chosen linked models, returns the source and target configurations and
		/// whether only the primary design option applies.
		/// </summary>
		IEnumerable<LinkedModelData> SelectLinkedDocuments(IRevitCommandData data,
			out IAttributeConfigurationExtended fromConfiguration,
			out IAttributeConfigurationExtended toConfiguration, 
			out bool onlyPrimaryDesignOption);
	}
}
