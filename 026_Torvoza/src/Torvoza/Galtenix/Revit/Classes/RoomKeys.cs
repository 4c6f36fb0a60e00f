/*
 * Indexes spatial elements of type T in a document by the string value of a key attribute.
 * GetDictionaryList groups every element id under its key. GetUniqueDictionary keeps only keys
 * held by a single element and counts the rest. Both query elements through an idling command data
 * wrapper and, when asked, keep only elements outside any design option or in a primary option.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomKeys
    {
        public Dictionary<string, List<ElementId>> GetDictionaryList<T>(
            Document doc,
            IExternalAttributeDefinition keyAttribute,
            bool onlyPrimaryOption)
            where T : SpatialElement
        {
            var roomIds = new Dictionary<string, List<ElementId>>();
            var rooms = RevitUtils.GetRevitElements<T>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, new RevitIdlingCommandData(doc), null);

            var primaryOptionRooms = onlyPrimaryOption
                ? rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : rooms;

            foreach (var room in primaryOptionRooms)
            {
                var roomKey = RevitUtils.GetElementValue(doc, room, keyAttribute).StringValue;

                // Unlike GetUniqueDictionary, an empty key is grouped here like any other value.
                if (roomIds.ContainsKey(roomKey))
                {
                    roomIds[roomKey].Add(room.Id);
                }
                else
                {
                    roomIds.Add(roomKey, new List<ElementId>() { room.Id });
                }
            }

            return roomIds;
        }

        /// <summary>
        /// duplicateRoomsCount is only added to, never reset, so the caller's starting value
        /// carries through.
        /// </summary>
        public Dictionary<string, ElementId> GetUniqueDictionary<T>(
            Document doc,
            IExternalAttributeDefinition keyAttribute,
            ref int duplicateRoomsCount, bool onlyPrimaryOption)
            where T : SpatialElement
        {
            var rooms = RevitUtils.GetRevitElements<T>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, new RevitIdlingCommandData(doc), null);
            var primaryOptionRooms = onlyPrimaryOption
                ? rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : rooms;
                        
            var uniqueRooms = new Dictionary<string, ElementId>();
            var duplicates = new HashSet<string>();

            foreach (var room in primaryOptionRooms)
            {
                var roomKey = RevitUtils.GetElementValue(doc, room, keyAttribute).StringValue;

                // An empty key is skipped and counted, like a key already known to be duplicated,
                // which adds one for each further element sharing it.
                if (string.IsNullOrEmpty(roomKey) || duplicates.Contains(roomKey))
                {
                    duplicateRoomsCount++;
                }
                else if (uniqueRooms.ContainsKey(roomKey))
                {
                    duplicates.Add(roomKey);
                    uniqueRooms.Remove(roomKey);
                    // Both the element already stored and the current one are counted, and the key
                    // is then blocked so later holders add one each. For example, keys A, A, A, B
                    // leave only B in the result and add 3 to the count.
                    duplicateRoomsCount += 2;
                }
                else
                {
                    uniqueRooms.Add(roomKey, room.Id);
                }
            }

            return uniqueRooms;
        }
    }
}
