/*
 * Holds one planned occurrence as the loader reads it: the constructor takes every value and the
 * get-only properties expose them, so none is reassigned after creation. UniqueId is not stored;
 * it is read from ExtID each time.
 */
namespace Integration.Components.Loading.Planned
{
    using Concepts;

    using Domain;

    /// <summary>
    /// A planned occurrence as the loader reads it: the database item, its ids, key and quantity.
    /// </summary>
    public class PlannedOccurrenceContainer : IPlannedOccurrenceContainer
    {
        public PlannedOccurrenceContainer(Occurrence native, PlannedOccurrenceExtId extId, PlannedArticleExtId articleExtId, PlannedRoomExtId roomExtId, PlannedSystemExtId systemExtId, PlannedOccurrenceKey key, string description, int quantity)
        {
            Native = native;
            ExtID = extId;
            ArticleExtId = articleExtId;
            RoomExtId = roomExtId;
            SystemExtId = systemExtId;
            Key = key;
            Description = description;
            Quantity = quantity;
        }

        public Occurrence Native { get; }

        public PlannedOccurrenceExtId ExtID { get; }

        /// <summary>
        /// Null when ExtID is null, so callers that key on UniqueId must allow for null.
        /// </summary>
        public string UniqueId => ExtID?.Value;

        public PlannedOccurrenceKey Key { get; }

        public string Description { get; }

        public PlannedArticleExtId ArticleExtId { get; }

        public PlannedRoomExtId RoomExtId { get; }

        public PlannedSystemExtId SystemExtId { get; }

        public int Quantity { get; }
    }
}
