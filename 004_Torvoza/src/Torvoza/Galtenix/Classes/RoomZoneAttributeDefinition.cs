/*
 * Exposes a room's zone as a text attribute loaded from an external relation and keyed by room id
 * and zone type. Its value definition is a ZoneValueAttributeDefinition that carries the known
 * zone list. RoomZone.Save reads that list to add new zone names, and value rows are created as
 * RoomZone items.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.ORM;
using Infrastructure;

namespace Torvoza.Galtenix.Classes
{
    public class RoomZoneAttributeDefinition : DbExternalAttributeDefinition
    {
        #region Ctors
        public RoomZoneAttributeDefinition(string name, string databaseRelationAlias, string select, bool isReadOnly, IList<string> zones)
        {
            StringId = databaseRelationAlias;
            IsDefaultIncludedInLoad = false;
            Label = name;
            AttributeType = new AttributeType(AttributeDataType.Text);
            SetSelectAs(databaseRelationAlias + "_zone");
            // The select expression is passed in whole rather than built from alias and column,
            // while the alias is derived, so "rz" gives rz_zone.
            SetSelectAttrib(select);
            IsReadOnly = isReadOnly;
            ValueAttributeDefinition = new ZoneValueAttributeDefinition(name, databaseRelationAlias, isReadOnly, zones);
        }
        #endregion

        public override List<Infrastructure.ORM.Attribute.DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            return new List<Infrastructure.ORM.Attribute.DbAttributeDefinition>()
            {
                new Infrastructure.ORM.Attribute.DbAttributeKeyDefinition("room", true, false, "id",new AttributeType(AttributeDataType.Integer)),
                new Infrastructure.ORM.Attribute.DbAttributeStaticValueDefinition("zone_type",true,true,Label,new AttributeType(AttributeStorageType.Virtual,AttributeDataType.Integer))
            };
        }

        protected override DbItem CreateValueItem()
        {
            return new Torvoza.Galtenix.Classes.Item.RoomZone();
        }
    }
}
