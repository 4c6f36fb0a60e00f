/*
 * Delegate that yields the identifiers belonging to the currently chosen group.
 */
using System.Collections.Generic;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
	public delegate IEnumerable<IIdentifier> GetCurrentGroupIdentifiers();
}
