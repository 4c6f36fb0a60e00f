/*
 * A planned occurrence with id, description, quantity, and either its planned room or a
 * not-in-room marker.
 */
using Integration.Components.Concepts;
using Infrastructure.Syntax;

namespace Integration.Import
{
	public interface IAmPlannedOccurrence
	{
		PlannedOccurrenceId Id { get; }
		string Description { get; }
		int Quantity { get; }

		Either<IAmPlannedRoom, NotInPlannedRoom> InRoom { get ; }
	}
}
