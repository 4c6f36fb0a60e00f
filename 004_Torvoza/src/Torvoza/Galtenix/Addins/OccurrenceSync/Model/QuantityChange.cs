/*
 * One occurrence quantity update: From is the galteNix gross quantity, To the instance total.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public class QuantityChange
	{
		public int From { get; set; }

		public int To { get; set; }
	}
}
