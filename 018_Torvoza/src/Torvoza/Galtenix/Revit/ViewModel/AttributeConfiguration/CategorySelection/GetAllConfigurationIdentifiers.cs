/*
 * Delegate that returns every known configuration identifier, letting callers defer the lookup
 * until it is invoked.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
	public delegate IEnumerable<IIdentifier> GetAllConfigurationIdentifiers();
}
