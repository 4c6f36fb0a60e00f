/*
 * Groups a planned occurrence with its linked article, room and system, all created non-null by
 * the constructor.
 */
using Integration.Components.Concepts;

namespace Integration.Components
{
	public class PlannedLink
	{
		public IPlannedOccurrence Occurrence { get; set; }
		public LinkedArticle Article { get; set; }
		public LinkedRoomAndSpace Room { get; set; }
		public LinkedSystem System { get; set; }

		public PlannedLink()
		{ 
			// This placeholder has Unknown status, so OccurrenceIsEmpty is true until a real
			// occurrence is assigned.
			Occurrence = new PlannedOccurrenceInfo {Id = PlannedOccurrenceId.Empty, Status = RequestStatus.Unknown};
			Article = new LinkedArticle();
			Room = new LinkedRoomAndSpace();
			System = new LinkedSystem();
		}

		/// <summary>
		/// A null occurrence also counts as empty.
		/// </summary>
		public bool OccurrenceIsEmpty()
		{
			return Occurrence == null || Occurrence.IsEmpty();
		}
	}
}
