/// <summary>
/// The kinds of a room's surface treatment (AbstractRoom.RoomSurfaceTreatmentType) that RoomSurfaceFlatWindow names, as
/// RoomManager and RoomItemListWindow compare the codes: 0 none, 1 unique, 2 from a standard room (read-only there),
/// 3 derived from a standard room (its rows may hold data inherited from the standard room).
/// </summary>
public static class RoomSurfaceTreatmentType
{
	public const int STANDARD = 2;
	public const int APPROVED = 3; // assumed (no name for the codes stands in the tree): the flat window treats APPROVED rows as inherited, as type 3 is
}
