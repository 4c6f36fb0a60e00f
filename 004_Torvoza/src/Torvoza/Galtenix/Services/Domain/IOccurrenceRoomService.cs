/*
 * Sets an occurrence's room relation for an equipment list type id and returns a Result holding
 * the occurrence.
 */
using Domain;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Services.Domain
{
	public interface IOccurrenceRoomService
	{
		Result<Occurrence> SetRoomRelationForOccurrence(Occurrence occurrence, Room room, int equipmentListTypeId);
	}
}
