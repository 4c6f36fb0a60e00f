/*
 * Caches RoomEquipmentType rows for the whole application as one snapshot. A lookup by room ids is
 * answered from the snapshot when the last load covered every requested id. Otherwise it reloads
 * from the database for exactly the requested ids and replaces the snapshot. The single-room
 * helpers all go through Get of ids, and Clear drops the snapshot so the next lookup reloads.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.EquipmentLists;
using Infrastructure.Extensions;
using Infrastructure.Framework.Execution;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Desktop.Rooms.Commands
{
    [Singleton]
    public class RoomEquipmentTypeCache : IRoomEquipmentTypeCache, IRoomEquipmentTypes
    {
        private readonly IDbItemBuilder<RoomEquipmentType> builder;

        private CacheData data;

        private readonly object lockObject = new object();

        public RoomEquipmentTypeCache(IDbItemBuilder<RoomEquipmentType> builder)
        {
            this.builder = builder;
            // CacheFor starts null, so the first lookup always loads from the database.
            data = new CacheData { Cache = new List<RoomEquipmentType>() };
        }

        public IEnumerable<RoomEquipmentType> Get(IEnumerable<Room> rooms)
        {
            return Get(rooms.Select(r => r.Id));
        }

        public IEnumerable<RoomEquipmentType> Get(Room room)
        {
            return Get(new[] { room.Id });
        }

        public RoomEquipmentType Get(Room room, EquipmentListType type)
        {
            return Get(room).FirstOrDefault(ret => ret.EquipmentListTypeId == type.Id);
        }

        public IEnumerable<RoomEquipmentType> Get(IEnumerable<int> rooms)
        {
            // Reads the snapshot into a local once so the check and the filter use the same
            // CacheData even if another thread replaces or clears it.
            var d = data;
            var roomlist = rooms.AsList();

            // Lock-free fast path: a hit needs every requested id in CacheFor. After loading
            // {1,2}, a request for {2} hits and a request for {2,3} misses.
            if (d?.CacheFor != null && roomlist.All(r => d.CacheFor.Contains(r)))
            {
                return d.Cache.Where(ret => rooms.Contains(ret.RoomId));
            }

            lock (lockObject)
            {
                // Checked again under the lock, since another thread may have loaded a covering
                // snapshot while this one waited.
                d = data;
                if (d?.CacheFor != null && roomlist.All(r => d.CacheFor.Contains(r)))
                {
                    return d.Cache.Where(ret => rooms.Contains(ret.RoomId));
                }

                // The new snapshot covers only the requested ids, so loading {2,3} evicts room 1
                // and a later request for {1} reloads.
                var newData = new CacheData
                {
                    CacheFor = roomlist,
                    Cache = builder.GetItems(DbFilter.For<RoomEquipmentType>(f => f.Where(t => t.Room).In(roomlist)))
                };
                data = newData;

                // Returned unfiltered because it was loaded for exactly the requested rooms.
                return newData.Cache;
            }
        }

        public RoomEquipmentType GetForEquipmentListTypeAndRoom(int equipmentListTypeId, int roomId)
        {
            return Get(new[] { roomId }).FirstOrDefault(e => e.EquipmentListType.Id == equipmentListTypeId);
        }

        public bool DoesRoomHaveGivenEquipmentList(int roomId, int equipmentListTypeId)
        {
            return Get(new[] { roomId }).FirstOrDefault(e => e.EquipmentListType.Id == equipmentListTypeId) != null;
        }

        public IEnumerable<EquipmentListType> GetAllForRoom(int roomId)
        {
            return Get(new[] { roomId }).Select(r => r.EquipmentListType);
        }

        public void Clear()
        {
            // The next Get finds null and reloads.
            data = null;
        }

        private sealed class CacheData
        {
            public IEnumerable<RoomEquipmentType> Cache { get; set; }

            public IEnumerable<int> CacheFor { get; set; }
        }
    }
}
