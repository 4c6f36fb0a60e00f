/*
 * A database item for a row of room_function_structure, forming a tree through parent ids. Its
 * Number is the full room level number. Editing is gated on the current user's room write rights.
 */
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Classes.Item
{
#pragma warning disable 1591
    public class RoomLevel : SpatialDbItem, ILevelItem
    {
        #region Attributes
        public override int Id
        {
            // The unboxing cast throws if id has no value.
            get { return (int) GetAttribute("id").Value; }
        }

        public int ParentId
        {
            // A null parent reads as 0; the setter stores the value given, including 0.
            get { return (int) (GetAttribute("parent").Value ?? 0); }
            set { SetValue("parent", value); }
        }

        public string FullNo
        {
            // A null value casts to a null string without throwing.
            get { return (string) GetAttribute("full_room_level_no").Value; }
        }

        public override string Number
        {
            get { return FullNo; }
        }

        public override string ImageTable
        {
            get { return "function_program_function_structure_image"; }
        }

        public override string ImageTableIdAttrib
        {
            get { return "level_id"; }
        }

        public override string Name
        {
            get { return (string) GetAttribute("name").Value; }
            set { SetValue("name", value); }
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
            get { return "room_function_structure"; }
        }
        #endregion
    }
}
