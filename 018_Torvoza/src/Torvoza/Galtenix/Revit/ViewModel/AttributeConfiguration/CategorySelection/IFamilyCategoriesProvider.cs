/*
 * Supplies family category view models, so consumers need not know where those categories are
 * built.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
	public interface IFamilyCategoriesProvider
	{
		IEnumerable<FamilyCategoryViewModel> ViewModels { get; }
	}
}
