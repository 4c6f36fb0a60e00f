/*
 * Plain data holder pairing a settable quantity with a settable list of integer parts.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public class CompositeItem
	{
		public int Quantity { get; set; }

		public IList<int> Parts { get; set; }
	}
}
