namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// A room article occurrence's procurement status index (RoomArticleOccurrence.LoadPurchase sets it:
	/// 2 while the occurrence is in a tender). 021 NewRoomArticleQuantityDialog locks quantities from it on.
	/// </summary>
	public enum OccurrenceStatus
	{
		Tender = 2
	}
}
