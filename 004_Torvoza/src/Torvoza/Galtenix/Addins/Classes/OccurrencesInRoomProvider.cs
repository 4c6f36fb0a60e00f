/*
 * Loads a room's occurrences from the database, choosing the builder that matches the room's
 * runtime type. A Room goes to the room builder and a StandardRoom to the standard-room builder.
 * Each call gets the load filter given at construction, plus that builder's default attribute
 * definitions merged with any extra ones the caller asks for.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Torvoza.Galtenix.Addins.Classes
{
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;

    public class OccurrencesInRoomProvider
    {
        #region Fields
        private readonly RoomArticleOccurrenceBuilder roomOccurrenceBuilder;
        private readonly StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder;
        private readonly LoadOccurrencesFilter loadOptions;
        #endregion

        public OccurrencesInRoomProvider(
            RoomArticleOccurrenceBuilder roomOccurrenceBuilder,
            StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder,
            LoadOccurrencesFilter loadOptions)
        {
            this.roomOccurrenceBuilder = roomOccurrenceBuilder;
            this.stdRoomOccurrenceBuilder = stdRoomOccurrenceBuilder;
            this.loadOptions = loadOptions;
        }

        #region Public methods
        public IEnumerable<RoomArticleOccurrence> GetItemsFromDb(
            AbstractRoom roomInDb,
            IEnumerable<DbAttributeDefinition> attributesToLoad = null)
        {
            var room = roomInDb as Room;
            if (room != null)
            {
                // Union drops duplicates, so an extra definition equal to a default one is
                // requested once. A null extra list adds nothing.
                return this.roomOccurrenceBuilder.GetRoomArticleOccurrences(
                    room,
                    this.loadOptions,
                    this.roomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(
                        attributesToLoad ?? Enumerable.Empty<DbAttributeDefinition>()));
            }
            var stdRoom = roomInDb as StandardRoom;
            if (stdRoom != null)
            {
                return this.stdRoomOccurrenceBuilder.GetRoomArticleOccurrences(
                    stdRoom,
                    this.loadOptions,
                    this.stdRoomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(
                        attributesToLoad ?? Enumerable.Empty<DbAttributeDefinition>()));
            }

            // Any other room type ends here, and so does a null room, since both casts then give
            // null.
            throw new ApplicationException("There are no other types than Room and StandardRoom supported here");
        }
        #endregion
    }
}
