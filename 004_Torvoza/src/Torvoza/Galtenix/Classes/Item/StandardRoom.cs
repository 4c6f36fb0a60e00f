/*
 * A database item for the standard_room relation, with images stored in standard_room_image. Name
 * is read from and written to the same name column. Editing follows the current user's room write
 * rights.
 */
using Domain;
using Torvoza.Galtenix.ORM;

#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes.Item
{
    public class StandardRoom : AbstractRoom
    {
        #region Attributes
        public override int Id
        {
            // Returns -1 when the id attribute has no value.
            get { return (int) (GetAttribute("id").Value ?? -1); }
        }

        public override string Name
        {
            get { return GetAttribute("name").StrValue; }
            set { SetValue("name", value); }
        }

        public override string Number
        {
            get { return GetAttribute("room_func_no").StrValue; }
        }

        public override decimal ProgramArea
        {
            // The unboxing cast throws if programmed_sqm has no value.
            get { return (decimal) GetAttribute("programmed_sqm").Value; }
        }

        public override string ImageTable
        {
            get { return "standard_room_image"; }
        }

        public override string ImageTableIdAttrib
        {
            get { return "room_id"; }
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
            get { return "standard_room"; }
        }
        #endregion
    }
}
