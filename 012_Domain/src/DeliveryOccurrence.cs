/*
 * Holds one delivery-occurrence row: the ids and text fields DeliveryOccurrenceMapper fills, plus
 * the individual, occurrence and status objects it resolves from those keys.
 */
using Infrastructure.ORM;

namespace Domain
{
	public class DeliveryOccurrence : DbParametricItem
	{
		public int IndividualId { get; private set; }
		public int OccurrenceId { get; private set; }
		public string Comment { get; private set; }
		public bool FollowUp { get; private set; }
		public string FollowUpBy { get; private set; }

		public Individual Individual { get; private set; }
		public Occurrence Occurrence { get; private set; }
		public DeliveryOccurrenceStatus Status { get; private set; }
	}
}
