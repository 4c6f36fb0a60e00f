/*
 * Stores room description values in room_description, one row per room and description name, and
 * exposes them as external room attributes. The definition builds its select alias and column from
 * a relation prefix and a column name. It keys each value row by the room id and a fixed name
 * taken from RoomDescriptionName. It creates RoomDescription items to hold loaded values, and
 * these are editable only when the user's room rights equal write.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.ORM;
using Infrastructure;

namespace Torvoza.Galtenix.Classes
{
    internal class RoomDescription : DbItem
    {
        #region Properties
        public override bool IsEditable
        {
            get
            {
                return ((ProjectBase.CurrentInstance.CurrentUser.RoomRights == (int)UserRights.Write));
            }
        }

        protected override string DbRelationName { get { return "room_description"; } }
        #endregion
    }

    public class RoomDescriptionExternalAttributeDefinition : DbExternalAttributeDefinition
    {
        #region Ctors
        public RoomDescriptionExternalAttributeDefinition(string name, string databaseRelationPrefix, string databaseAttribute, bool isReadOnly, AttributeType attributeType)
        {
            // For the name "notes" the attribute id becomes "room_description_notes".
            StringId = "room_description_" + name;
            IsDefaultIncludedInLoad = false;
            Label = name;
            AttributeType = attributeType;
            // With prefix "rd" and column "text", the value is selected as rd.text under the alias
            // rd_text.
            SetSelectAs(databaseRelationPrefix + "_" + databaseAttribute);
            SetSelectAttrib(databaseRelationPrefix + "." + databaseAttribute);
            IsReadOnly = isReadOnly;
            ValueAttributeDefinition = new Infrastructure.ORM.Attribute.DbValueAttributeDefinition(name, databaseRelationPrefix, databaseAttribute, isReadOnly, false, attributeType);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set this before key definitions are requested, because its value becomes the constant
        /// name key.
        /// </summary>
        public string RoomDescriptionName { get; set; }
        #endregion

        /// <summary>
        /// The room key matches the room column to the room's id. The name key is a constant, so a
        /// definition reads only rows for its own description name.
        /// </summary>
        public override List<Infrastructure.ORM.Attribute.DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            return new List<Infrastructure.ORM.Attribute.DbAttributeDefinition>()
            {
                new Infrastructure.ORM.Attribute.DbAttributeKeyDefinition("room", true, false, "id",new AttributeType(AttributeDataType.Integer)),
                new Infrastructure.ORM.Attribute.DbAttributeStaticValueDefinition("name",true,true,this.RoomDescriptionName,new AttributeType(AttributeStorageType.Virtual,AttributeDataType.Integer))
            };
        }

        protected override DbItem CreateValueItem()
        {
            return new RoomDescription();
        }
    }
}
