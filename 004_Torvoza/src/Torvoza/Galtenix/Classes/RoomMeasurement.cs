/*
 * Stores room measurements in room_measurement as double values, one per room and measurement
 * type, and exposes them as external room attributes. The definition selects the value column
 * under the given relation prefix. It keys rows by room_id and the fixed type in
 * RoomMeasurementType. Loaded values are held in RoomMeasurement items, which are editable only
 * when the user's room rights equal write.
 */
using Torvoza.Galtenix.ORM;
using Infrastructure;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    internal class RoomMeasurement : DbItem
    {
        #region Properties
        public override bool IsEditable
        {
            get
            {
                return ((ProjectBase.CurrentInstance.CurrentUser.RoomRights == (int)UserRights.Write));
            }
        }

        protected override string DbRelationName { get { return "room_measurement"; } }
        #endregion
    }

    public class RoomMeasurementAttributeDefinition : DbExternalAttributeDefinition
    {
        #region Ctors
        public RoomMeasurementAttributeDefinition(string name, string databaseRelationPrefix, bool isReadOnly)
        {
            // The relation prefix also serves as the attribute id.
            StringId = databaseRelationPrefix;
            IsDefaultIncludedInLoad = false;
            Label = name;
            AttributeType = new AttributeType(AttributeDataType.Double);
            // With prefix "m1", the value is selected as m1.value under the alias m1_value.
            SetSelectAs(databaseRelationPrefix + "_value");
            SetSelectAttrib(databaseRelationPrefix + ".value");
            IsReadOnly = isReadOnly;
            ValueAttributeDefinition = new Infrastructure.ORM.Attribute.DbValueAttributeDefinition(name, databaseRelationPrefix, "value", isReadOnly, false, new AttributeType(AttributeDataType.Double));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Becomes the constant type key when key definitions are built, and stays 0 if never set.
        /// </summary>
        public int RoomMeasurementType { get; set; }
        #endregion

        public override List<Infrastructure.ORM.Attribute.DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            return new List<Infrastructure.ORM.Attribute.DbAttributeDefinition>()
            {
                new Infrastructure.ORM.Attribute.DbAttributeKeyDefinition("room_id",true,false,"id",new AttributeType(AttributeDataType.Integer)),
                new Infrastructure.ORM.Attribute.DbAttributeStaticValueDefinition("type",true,true,this.RoomMeasurementType,new AttributeType(AttributeDataType.Integer))
            };
        }

        protected override DbItem CreateValueItem()
        {
            return new RoomMeasurement();
        }
    }
}
