/*
 * Links a room template id to a room group under a given group type.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomGroupRoomTemplateMap : DbParametricItem
    {
        public RoomGroup RoomGroup { get; set; }

        public Int32 RoomGroupTypeId { get; set; }

        public Int32 RoomTemplateId { get; set; }
    }
}
