/*
 * Builds an IMatchedRoomsCache from four inputs: a room attribute configuration, a database item
 * builder for Room, a database filter for rooms, and a provider of the rooms modeled.
 */
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Domain;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IRoomsCacheBuilder<TModeledInstance, TModeledRoom> where TModeledInstance : class, IExternalItem where TModeledRoom : class, IExternalItem
    {
        IMatchedRoomsCache<TModeledInstance, TModeledRoom> Build(IAttributeConfigurationExtended roomConfig, DbItemBuilder<Room> roomDbBuilder, DbFilter roomDbFilter, IModelItemsProvider<TModeledRoom> roomsInModelProvider);
    }
}
