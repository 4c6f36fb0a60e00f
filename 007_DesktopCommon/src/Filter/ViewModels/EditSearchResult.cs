/*
 * How the search editor ends: run the search or save it.
 */
namespace Desktop.Common.Filter.ViewModels
{
	public enum EditSearchResult
	{
		PerformSearch,
		SaveSearch
	}
}
