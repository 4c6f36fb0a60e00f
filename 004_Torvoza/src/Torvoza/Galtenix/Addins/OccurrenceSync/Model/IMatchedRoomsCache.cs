/*
 * Loads matched room content by combining a storage of occurrences in rooms with a provider of
 * model instances per room. The result is a sequence of MatchedRoomContent, and both the instance
 * and the room types must be external item classes.
 */
using System.Collections.Generic;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Classes;
using IExternalItem = Integration.Concepts.Model.IExternalItem;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IMatchedRoomsCache<TModeledInstance, TModeledRoom> where TModeledInstance : class, IExternalItem where TModeledRoom : class, IExternalItem
    {
        IEnumerable<MatchedRoomContent<TModeledInstance, TModeledRoom>> LoadContent(IStorageAnyOccurrence occurrencesInRoomProvider, IDependentModelItemsProvider<TModeledInstance, TModeledRoom> instancesInRoomProvider);
    }
}
