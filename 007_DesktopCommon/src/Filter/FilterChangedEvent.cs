/*
 * Filter change event with no data, shared as one instance; its constructor is private.
 */
namespace Desktop.Common.Filter
{
	public sealed class FilterChangedEvent
	{
		public static readonly FilterChangedEvent Empty = new FilterChangedEvent();

		private FilterChangedEvent()
		{
		}
	}
}
