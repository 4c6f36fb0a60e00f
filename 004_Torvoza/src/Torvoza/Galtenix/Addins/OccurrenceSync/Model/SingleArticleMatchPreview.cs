/*
 * Builds the preview for one article by wrapping each matched group in a SingleMatchPreview. It
 * then adds the article's unmatched occurrences and unmatched instances according to the sync
 * flags. When galteNix quantities are synced, unmatched editable occurrences are deleted. When
 * only the model is synced, unmatched occurrences become new instances.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public class SingleArticleMatchPreview : ISyncInstancesPreview
	{
		private readonly IList<SingleMatchPreview> previewParts;
		private readonly IList<AddIns.IAmPlannedOccurrence> unmatchedOccurrences;
		private readonly int unmatchedInstancesCount;
		private readonly SyncOccurrencesModes syncOptions;

		public SingleArticleMatchPreview(IMatchedAggregatedOccurrenceCounts origin,
			SyncOccurrencesModes syncOptions)
		{
			// The per-group previews and unmatched occurrences are fixed here, but each
			// SingleMatchPreview still reads its group's data on every query.
			previewParts =
				origin.MatchedGroupsOfInstances
					.Select(match => new SingleMatchPreview(match, syncOptions))
					.ToList();
			unmatchedOccurrences = origin.UnmatchedOccurrences.ToList();
			unmatchedInstancesCount = origin.UnmatchedInstances;
			this.syncOptions = syncOptions;
		}

		public IEnumerable<int> ToBeCreatedOccurrences
		{
			get
			{
				return
					previewParts.SelectMany(singlePreview => singlePreview.ToBeCreatedOccurrences);
			}
		}

		public IEnumerable<int> ToBeDeletedOccurrences
		{
			get
			{
				// When galteNix quantities are synced, unmatched occurrences that are editable are
				// listed for deletion by their gross quantity.
				return
					previewParts.SelectMany(singlePreview => singlePreview.ToBeDeletedOccurrences)
						.Concat(
							syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix)
								? unmatchedOccurrences
									.Where(unmatchedOccurrence => unmatchedOccurrence.IsEditable)
									.Select(unmatchedOccurrence => unmatchedOccurrence.GrossQuantity)
								: Enumerable.Empty<int>());
			}
		}

		/// <summary>
		/// Unmatched occurrences add their gross quantities as new instances only when the model is
		/// synced and galteNix is not, and editability is not checked; occurrences of 2 and 3 add
		/// 5.
		/// </summary>
		public int ToBeCreatedInstancesCount
		{
			get
			{
				return
					previewParts.Sum(singlePreview => singlePreview.ToBeCreatedInstancesCount)
					+ (!syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix) &&
					   syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel)
						? unmatchedOccurrences.Sum(unmatchedOccurrence => unmatchedOccurrence.GrossQuantity)
						: 0);
			}
		}

		public int ToBeDeletedInstancesCount
		{
			get
			{
				// Unmatched instances are removed whenever the model is synced, whatever the
				// galteNix flag is.
				return
					previewParts.Sum(singlePreview => singlePreview.ToBeDeletedInstancesCount) +
					(syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel)
						? unmatchedInstancesCount
						: 0);
			}
		}

		public IEnumerable<QuantityChange> ToBeUpdatedOccurrences
		{
			get { return previewParts.SelectMany(preview => preview.ToBeUpdatedOccurrences); }
		}
	}
}
