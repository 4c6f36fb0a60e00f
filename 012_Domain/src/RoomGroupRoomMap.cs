/*
 * Links one room to a room group under a given group type, with Source recording how the link was
 * made; SOURCE_TEMPLATE and SOURCE_UNIQUE are the two codes defined for it.
 */
using System;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomGroupRoomMap : DbParametricItem
    {
        public const string SOURCE_TEMPLATE = "t";
        public const string SOURCE_UNIQUE = "u";

        public RoomGroup RoomGroup { get; set; }

        public Int32 RoomGroupTypeId { get; set; }

        public Int32 RoomId { get; set; }

        public String Source { get; set; }
    }

    public static class RoomGroupRoomMapExtensions
    {
        /// <summary>
        /// Returns false when the map or its Source is null; otherwise compares Source with
        /// SOURCE_TEMPLATE using TechnicalEquals.
        /// </summary>
        public static bool IsFromTemplate( this RoomGroupRoomMap me )
        {
            return me?.Source?.TechnicalEquals( RoomGroupRoomMap.SOURCE_TEMPLATE ) ?? false;
        }
    }
}
