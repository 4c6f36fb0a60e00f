/*
 * Builds a sync preview across many articles. Each matched row passed to Add becomes a
 * SingleArticleMatchPreview built with the shared sync options. Every total is recomputed on each
 * read by flattening or summing those per-article parts. ToString turns the totals into a summary
 * of one or two paragraphs: occurrence changes in galteNix first, then instance changes in the
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public class GeneralSyncInstancesPreview : ISyncInstancesPreview
	{
		private readonly SyncOccurrencesModes syncOptions;
		private readonly IList<SingleArticleMatchPreview> previewParts;

		public GeneralSyncInstancesPreview(SyncOccurrencesModes syncOptions)
		{
			this.syncOptions = syncOptions;
			previewParts = new List<SingleArticleMatchPreview>();
		}

		public IEnumerable<int> ToBeCreatedOccurrences
		{
			get { return previewParts.SelectMany(preview => preview.ToBeCreatedOccurrences); }
		}

		public IEnumerable<int> ToBeDeletedOccurrences
		{
			get { return previewParts.SelectMany(preview => preview.ToBeDeletedOccurrences); }
		}

		public int ToBeCreatedInstancesCount
		{
			get { return previewParts.Sum(preview => preview.ToBeCreatedInstancesCount); }
		}

		public int ToBeDeletedInstancesCount
		{
			get { return previewParts.Sum(preview => preview.ToBeDeletedInstancesCount); }
		}

		public IEnumerable<QuantityChange> ToBeUpdatedOccurrences
		{
			get { return previewParts.SelectMany(preview => preview.ToBeUpdatedOccurrences); }
		}

		/// <summary>
		/// Any short-circuits, so the first non-empty total ends the check, but each getter
		/// re-enumerates every part it reaches.
		/// </summary>
		public bool IsChangeExpected
		{
			get
			{
				return ToBeCreatedOccurrences.Any() ||
				       ToBeDeletedOccurrences.Any() ||
				       ToBeUpdatedOccurrences.Any() ||
				       ToBeCreatedInstancesCount > 0 ||
				       ToBeDeletedInstancesCount > 0;
			}
		}

		/// <summary>
		/// Rows are not deduplicated, so adding the same match twice counts its changes twice.
		/// </summary>
		public void Add(IMatchedAggregatedOccurrenceCounts singleRowMatch)
		{
			previewParts.Add(new SingleArticleMatchPreview(singleRowMatch, syncOptions));
		}

		/// <summary>
		/// Returns an empty string when no occurrence or instance change is expected.
		/// </summary>
		public override string ToString()
		{
			var result = new StringBuilder();

			// The notes are materialized so they can be counted and indexed without rerunning the
			// generator.
			var occurrenceNotes = GetOccurrenceNotes().ToList();
			if (occurrenceNotes.Any())
			{
				// Notes are joined as "a, b and c". With create 2 and delete 1 the text reads
				// "This will create 2 and delete 1 occurrences in galteNix." The plural comes from
				// the count of affected occurrences, not from the number of notes.
				result.AppendFormat("This will {0} occurrence{1} in galteNix.",
					occurrenceNotes.Count > 1
						? (occurrenceNotes.Take(occurrenceNotes.Count - 1)
							.Aggregate((first, next) => first + ", " + next)) +
						  " and " + occurrenceNotes.Last()
						: occurrenceNotes.First(),
					ToBeCreatedOccurrences.Count() + ToBeDeletedOccurrences.Count() +
					ToBeUpdatedOccurrences.Count() > 1
						? "s"
						: string.Empty);
			}

			var instanceNotes = GetInstanceNotes().ToList();
			if (instanceNotes.Any())
			{
				if (occurrenceNotes.Any()) result.Append("\n\n");
				// Placeholder {2} inserts " also" after an occurrence paragraph, e.g. "This will
				// also add 3 and delete 1 instances in the model."; the plural uses the summed
				// instance counts.
				result.AppendFormat("This will{2} {0} instance{1} in the model.",
					instanceNotes.Count > 1
						? (instanceNotes.Take(instanceNotes.Count - 1)
							.Aggregate((first, next) => first + ", " + next)) +
						  " and " + instanceNotes.Last()
						: instanceNotes.First(),
					(ToBeCreatedInstancesCount + ToBeDeletedInstancesCount > 1) ? "s" : string.Empty,
					occurrenceNotes.Any() ? " also" : string.Empty);
			}

			return result.ToString();
		}

		/// <summary>
		/// Yields up to three notes in the fixed order create, delete, update; each count is a
		/// number of occurrences, not their quantities.
		/// </summary>
		private IEnumerable<string> GetOccurrenceNotes()
		{
			if (ToBeCreatedOccurrences.Any())
			{
				yield return string.Format("create {0}", ToBeCreatedOccurrences.Count());
			}
			if (ToBeDeletedOccurrences.Any())
			{
				yield return string.Format("delete {0}", ToBeDeletedOccurrences.Count());
			}
			if (ToBeUpdatedOccurrences.Any())
			{
				yield return string.Format("update quantity in {0}", ToBeUpdatedOccurrences.Count());
			}
		}

		/// <summary>
		/// Instance notes carry summed instance counts, in the order add, then delete.
		/// </summary>
		private IEnumerable<string> GetInstanceNotes()
		{
			if (ToBeCreatedInstancesCount > 0)
			{
				yield return string.Format("add {0}", ToBeCreatedInstancesCount);
			}
			if (ToBeDeletedInstancesCount > 0)
			{
				yield return string.Format("delete {0}", ToBeDeletedInstancesCount);
			}
		}
	}
}
