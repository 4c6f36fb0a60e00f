/*
 * Empty class with no members; only its type can carry meaning.
 */
namespace Desktop.Reports.Events
{
	public class ClearSearchEvent
	{
	}
}
