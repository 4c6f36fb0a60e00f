/*
 * Holds one room group type as read from the zone_type table by RoomGroupTypeMapper, including its
 * classification, its creator and whether areas are enabled.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomGroupType : DbParametricItem 
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public GaltenixUser CreatedBy { get; set; }
        public DateTime Created { get; set; }
        public String Classification { get; set; }
        public String ClassificationUrl { get; set; }
        public Boolean EnableAreas { get; set; }
    }
}
