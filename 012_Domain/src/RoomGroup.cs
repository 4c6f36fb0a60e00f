/*
 * A zone record with a name, color, creator and planned and designed gross areas. ObjectId is
 * overridden to return Id, so the item's identity is its serial database id.
 */
using System;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomGroup : DbParametricItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public RoomGroupType GroupType { get; set; }
        public GaltenixUser CreatedBy { get; set; }
        public DateTime Created { get; set; }
        public string ClassificationReference { get; set; }
        public string Color { get; set; }
        public decimal PlannedGrossNetFactor { get; set; }
        public decimal PlannedGrossArea { get; set; }
        public decimal DesignedGrossArea { get; set; }

        protected override object ObjectId
        {
            get { return Id; }
        }
    }
}
