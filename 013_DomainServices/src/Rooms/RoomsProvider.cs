/*
 * Returns the rooms that match a DbFilter by passing it unchanged to the injected room mapper
 * builder, with no filtering of its own.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.Rooms
{
    public class RoomsProvider
    {
        private readonly IDbItemMapperBuilder<Room> roomMapperBuilder;
        public RoomsProvider(IDbItemMapperBuilder<Room> roomMapperBuilder)
        {
            this.roomMapperBuilder = roomMapperBuilder;
        }

        public IEnumerable<Room> GetRoomsForFilter(DbFilter filter)
        {
            return roomMapperBuilder.GetItems(filter);
        }
    }
}
