namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Infrastructure.ORM.Attribute;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a concrete provider for room items - they are only the article occurrences in our context
    /// </summary>
    public class OccurrencesInRoomProvider
    {
        /// <summary>
        /// Two builders are held because Room and StandardRoom occurrences are loaded by different
        /// builders; loadOptions is applied to both.
        /// </summary>
        private readonly RoomArticleOccurrenceBuilder roomOccurrenceBuilder;
        private readonly StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder;
        private readonly LoadOccurrencesFilter loadOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="OccurrencesInRoomProvider"/> class.
        /// </summary>
        /// <param name="roomOccurrenceBuilder">Builder for room occurrences</param>
        /// <param name="stdRoomOccurrenceBuilder">Builder for standard room occurrences</param>
        /// <param name="loadOptions">Filtering setup</param>
        public OccurrencesInRoomProvider(RoomArticleOccurrenceBuilder roomOccurrenceBuilder, StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder, LoadOccurrencesFilter loadOptions)
        {
            this.roomOccurrenceBuilder = roomOccurrenceBuilder;
            this.stdRoomOccurrenceBuilder = stdRoomOccurrenceBuilder;
            this.loadOptions = loadOptions;
        }

        /// <summary>
        /// Gets the article occurrences in a given room
        /// </summary>
        /// <param name="roomInDb">Room, where items or occurrences are </param>
        /// <param name="attributesToLoad">List of attributes that should be loaded within this relationship</param>
        /// <returns>Items (article occurrences or room occurrences)</returns>
        public IEnumerable<RoomArticleOccurrence> GetItemsFromDb(AbstractRoom roomInDb, IEnumerable<DbAttributeDefinition> attributesToLoad = null)
        {
            // Room is tested before StandardRoom, so if an instance matched both casts, the Room
            // builder would win.
            var roomAsRoom = roomInDb as Room;
            var roomAsStdRoom = roomInDb as StandardRoom;

            if (roomAsRoom != null)
            {
                // The builder's default attributes are always loaded. A null attributesToLoad
                // counts as empty, and Union drops attributes that are requested twice.
                return this.roomOccurrenceBuilder.GetRoomArticleOccurrences(
                    roomAsRoom,
                    this.loadOptions,
                    this.roomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(attributesToLoad ?? Enumerable.Empty<DbAttributeDefinition>()));
            }

            if (roomAsStdRoom != null)
            {
                return this.stdRoomOccurrenceBuilder.GetRoomArticleOccurrences(
                    roomAsStdRoom,
                    this.loadOptions,
                    this.stdRoomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(attributesToLoad ?? Enumerable.Empty<DbAttributeDefinition>()));
            }

            // this should never happen, as only few types of rooms are loaded
            throw new System.ApplicationException("There are no other types than Room and StandardRoom supported here");
        }
    }
}
