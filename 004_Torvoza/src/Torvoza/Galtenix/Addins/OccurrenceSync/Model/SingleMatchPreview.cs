using System;
using System.Collections.Generic;
using System.Linq;


namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public class SingleMatchPreview : ISyncInstancesPreview
	{
		private readonly IMatchedGroupOfInstancesCounts origin;
		private readonly SyncOccurrencesModes syncOptions;

		public SingleMatchPreview(IMatchedGroupOfInstancesCounts origin, SyncOccurrencesModes syncOptions)
		{
			this.origin = origin;
			this.syncOptions = syncOptions;
		}

		public IEnumerable<int> ToBeCreatedOccurrences
		{
			get
			{
				// Occurrences are created only for groups with no galteNix item. Without
				// splitting, groups 2 and 3 give one occurrence of 5. Partial splitting gives 2
				// and 3. Complete splitting gives five occurrences of 1.
				if (!syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix) ||
				    origin.GaltenixItem != null)
					return Enumerable.Empty<int>();
				if (!syncOptions.HasFlag(SyncOccurrencesModes.SplitOccurrences))
					return Enumerable.Repeat(origin.GroupsOfExternalItems.Sum(), 1);
				return !syncOptions.HasFlag(SyncOccurrencesModes.SplitOccurrencesCompletely)
					? origin.GroupsOfExternalItems
					: origin.GroupsOfExternalItems.SelectMany(cnt => Enumerable.Repeat(1, cnt));
			}
		}

		public IEnumerable<int> ToBeDeletedOccurrences
		{
			get
			{
				// Only an editable item with no instances left is deleted. If instances remain,
				// the change is a quantity update instead.
				if (!syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix)
				    || origin.GaltenixItem == null
				    || !origin.GaltenixItem.IsEditable
				    || origin.GroupsOfExternalItems.Any())
					return Enumerable.Empty<int>();
				return new[] { origin.GaltenixItem.GrossQuantity };
			}
		}

		public int ToBeCreatedInstancesCount
		{
			get
			{
				if (!syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel)
				    || origin.GaltenixItem == null
				    || !origin.GroupsOfExternalItems.Any())
					return 0;
				// Missing instances are added only up to the item's quantity. A quantity of 5 with
				// groups 2 and 1 gives 2, and a surplus never gives a negative count.
				return Math.Max(0, origin.GaltenixItem.GrossQuantity - origin.GroupsOfExternalItems.Sum());
			}
		}

		public int ToBeDeletedInstancesCount
		{
			get
			{
				if (!syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel))
					return 0;
				// With no galteNix item every instance is surplus. A sum of 4 against a quantity
				// of 3 deletes 1.
				return Math.Max(0, origin.GroupsOfExternalItems.Sum() - ((origin.GaltenixItem != null) ? origin.GaltenixItem.GrossQuantity : 0));
			}
		}

		public IEnumerable<QuantityChange> ToBeUpdatedOccurrences
		{
			get
			{
				// Equal quantities produce no change, and an editable item with no instances left is
				// deleted instead. The item is updated even when it is not editable.
				if (!syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix)
				    || origin.GaltenixItem == null
				    || origin.GaltenixItem.GrossQuantity == origin.GroupsOfExternalItems.Sum()
				    || (origin.GaltenixItem.IsEditable && !origin.GroupsOfExternalItems.Any()))
					return Enumerable.Empty<QuantityChange>();
				IEnumerable<QuantityChange> e =
					new[]
					{
						new QuantityChange { From = origin.GaltenixItem.GrossQuantity, To = origin.GroupsOfExternalItems.Sum() }
					};
				return e;
			}
		}
	}
}
