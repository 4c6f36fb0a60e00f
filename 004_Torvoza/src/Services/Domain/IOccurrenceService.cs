namespace Services.Domain
{
    /// <summary>
    /// !!!
    /// This service is not supposed to set the relation between Occurrence and Room.
    /// Use IOccurrenceRoomService instead
    /// !!!
    /// </summary>
    public interface IOccurrenceService
    {
        /// <summary>
        /// Works with plain identifiers and returns the new occurrence's identifier.
        /// </summary>
        int AddOccurrence(int roomId, int articleId, int systemId, int quantity);
        void UpdateOccurrenceQuantity(int occurrenceId, int quantity);
        void DeleteOccurrence(int occurrenceId);
    }
}
