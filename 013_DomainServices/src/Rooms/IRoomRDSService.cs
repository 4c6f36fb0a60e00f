/*
 * Declares bool-returning RDS operations on sequences of Room targets: creating them from scratch
 * or from a standard room id, copying from a source Room, deleting, and a per-room check for part
 * copying.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain.Services.Rooms
{
	public interface IRoomRDSService
	{
		bool CreateUniqueRDS(IEnumerable<Room> room);
		bool CreateStandardRDS(int stdRoomId, IEnumerable<Room> targets);
		bool CreateDerivedRDS(int stdRoomId, IEnumerable<Room> targets);
		bool CopyRDS(Room source, IEnumerable<Room> targets);
		/// <summary>
		/// Differs from CopyRDS only by the extra sequence of IFieldKey parts.
		/// </summary>
		bool CopyRDSParts(Room source, IEnumerable<IFieldKey> parts, IEnumerable<Room> targets);
		bool DeleteRDS(IEnumerable<Room> room);

		bool CanCopyPartsTo(Room room);
	}
}
