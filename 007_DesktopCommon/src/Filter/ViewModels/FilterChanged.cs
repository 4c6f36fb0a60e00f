/*
 * Declares an empty class with no members or behavior.
 */
namespace Desktop.Common.Filter.ViewModels
{
	public class FilterChanged
	{
	}
}
