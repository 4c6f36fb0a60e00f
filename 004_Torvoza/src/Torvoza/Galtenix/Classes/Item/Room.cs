/*
 * A database item for the room relation that reads and writes its attributes by column name.
 * Editing requires the current user's room write rights. Each equipment list type is stored in a
 * column named equipment_type_ followed by the list id. Two actions call database functions
 * through CSQLQuery, with errors handled as ErrorHandling.UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;

#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes.Item
{
    public class Room : AbstractRoom, IIndexedItem
    {
        public enum Type
        {
            NA = 0,
            UNIQUE = 1,
            STANDARD = 2,
            DERIVED = 3,
            COPIED = 4,
        }

        #region Attributes
        public override int Id
        {
            // Returns -1 when the id attribute has no value.
            get { return (int) (GetAttribute("id").Value ?? -1); }
        }

        public override string Name
        {
            // The getter reads full_name, but the setter writes name.
            get { return GetAttribute("full_name").StrValue; }
            set { SetValue("name", value); }
        }

        public override string Number
        {
            get { return GetAttribute("room_func_no").StrValue; }
        }

        public override string ImageTable
        {
            get { return "room_image"; }
        }

        public override string ImageTableIdAttrib
        {
            get { return "room_id"; }
        }

        public DbItem Level
        {
            // Write-only; loads the given level item's id into the level attribute.
            set { LoadValue("level", value.GetValue("id")); }
        }

        public override decimal ProgramArea
        {
            // The unboxing cast throws if programmed_sqm has no value.
            get { return (decimal) GetAttribute("programmed_sqm").Value; }
        }

        public string GeographicalRoomNo
        {
            get { return GetAttribute("arcitect_no").StrValue; }
        }

        public IList<Tuple<int, string, Type>> EquipmentTypes
        {
            get
            {
                // Builds one tuple per cached equipment list type: its id, its name, and this
                // room's type for that list.
                return ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>()
                        .Select(type => new Tuple<int, string, Type>(type.Id, type.Name,
                            GetEquipmentType(type.Id))).ToList();
            }
        }
        #endregion

        /// <summary>
        ///     Returns if the item is editable
        /// </summary>
        public override bool IsEditable
        {
            get { return ProjectBase.CurrentInstance.CurrentUser.RoomRights == AccessRights.Write; }
        }

        #region DbItem overrides

        protected override string DbRelationName
        {
            get { return "room"; }
        }
        #endregion

        public Type GetEquipmentType(int listType)
        {
            // listType 3 reads "equipment_type_3"; null gives NA, and any other value is cast
            // directly to Type.
            var val = GetAttribute($"equipment_type_{listType}").Value;
            return val == null ? Type.NA : (Type) val;
        }

        public bool CreateUniqueEquipment(int type)
        {
            // On success the local attribute is set to UNIQUE with LoadValue, so the item reflects
            // the change without being reloaded.
            var success = CSQLQuery.ExecuteNoneQuery("SELECT create_unique_equipment(:id, :type) AS success",
                new Dictionary<string, object>
                {
                    {"id", Id},
                    {"type", type}
                }, ErrorHandling.UI);
            if (success)
                GetAttribute("equipment_type_{0}".FormatWith(type)).LoadValue(Type.UNIQUE);
            return success;
        }

        public void MarkAsExpired(string reason)
        {
            // The result of delete_room is discarded, and this item's attributes are not changed
            // here.
            CSQLQuery.ExecuteNoneQuery("SELECT delete_room(:id, :reason)",
                new Dictionary<string, object>
                {
                    {"id", Id},
                    {"reason", reason}
                }, ErrorHandling.UI);
        }
    }
}
