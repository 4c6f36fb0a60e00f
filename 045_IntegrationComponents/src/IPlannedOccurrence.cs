/*
 * Read view of a planned occurrence with its id, RequestStatus, description and quantity.
 */
using System;
using Integration.Components.Concepts;

namespace Integration.Components
{
	public interface IPlannedOccurrence : IIdentifiable, IEquatable<IPlannedOccurrence>
	{
		PlannedOccurrenceId Id { get; }
		RequestStatus Status { get; }
		string Description { get; }
		int Quantity { get; }
	}
}
